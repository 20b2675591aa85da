using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The version check against stubs/update-site, served by python3 -m http.server on a free
    /// 127.0.0.1 port; the DownloadURL setting points at it.
    /// </summary>
    [Collection("Device")]
    public class UpdateCheckTests
    {
        sealed class UpdateSite : IDisposable
        {
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            readonly Process server;

            public UpdateSite(bool serve = true)
            {
                SetDownloadURL(Url);
                if (!serve)
                {
                    return;
                }
                string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/update-site"));
                server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + new Uri(Url).Port + " --directory \"" + dir + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                server.OutputDataReceived += (s, e) => { };
                server.ErrorDataReceived += (s, e) => { };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                for (int i = 0; i < 100; i++)
                {
                    try { new TcpClient("127.0.0.1", new Uri(Url).Port).Close(); break; }
                    catch (SocketException) { Thread.Sleep(50); }
                }
            }

            public void Dispose()
            {
                if (server != null)
                {
                    server.Kill();
                    server.WaitForExit();
                }
            }

            static int FreePort()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
        }

        public UpdateCheckTests()
        {
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
        }

        static void SetDownloadURL(string url)
        {
            var config = (Configuration)typeof(CConfig).GetField("m_Config", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            config.AppSettings.Settings.Remove("DownloadURL");
            config.AppSettings.Settings.Add("DownloadURL", url);
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "updatecheck-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "zh-CN"));
            return dir;
        }

        [Fact]
        public void OfferedFileLandsWithItsSizeWhileProgressBarFormShowsIt()
        {
            using (var site = new UpdateSite())
            {
                string dir = TempDir();
                string xml = Path.Combine(dir, "zh-CN", "ArteryDownloadResource.xml");
                var download = new URLDownload();
                Assert.True(download.Download_ResourceFile("ArteryDownloadResource.xml", xml, out string error), error);
                string url = OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "URLEN");
                int size = int.Parse(OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "Size"));

                // As FormConnection: the bar is shown modally, the download thread sets it.
                var bar = new ProgressBarForm();
                download.SetShowProgressPersentEvent(bar.SetProgress);
                download.SetShowProgressInformationEvent(bar.SetOprationInfo);
                bool ok = false;
                string saved = null;
                var worker = new Thread(() =>
                {
                    try { ok = download.Download_ResumeBreakPoint(url, dir + "\\", size, out saved); }
                    finally { bar.CloseBar(); }
                });
                bar.Shown += (s, e) => worker.Start();
                bar.ShowDialog();

                Assert.True(ok, saved);
                Assert.Equal(size, new FileInfo(saved).Length);
                Assert.Equal(100, bar.Controls.OfType<ProgressBar>().Single().Value);
                Assert.StartsWith(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info"), bar.Controls.OfType<Label>().Single().Text);
            }
        }

        [Fact]
        public void StoppedSiteFailsWithItsMessage()
        {
            using (var site = new UpdateSite(serve: false))
            {
                Assert.False(new URLDownload().Download_ResourceFile("ResourceXmlVersion.xml", Path.Combine(TempDir(), "zh-CN", "ResourceXmlVersion.xml"), out string error));
                Assert.Contains("WebException", error);
            }
        }
    }
}
