/*
 * Runs the connection page's online version check and its downloads against a python3 HTTP server
 * on a free loopback port. Each test wraps its work in an UpdateSite, which points the in-memory
 * DownloadURL setting at that port, starts the server and waits until it accepts connections, and
 * kills it on Dispose. NewPage writes config.xml into a fresh temp folder and shows a
 * FormConnection. Check runs one of the page's private check methods on an STA thread, and Dialog
 * pumps the test thread's messages until that thread opens a dialog or ends. The fixture's Dispose
 * deletes the folder and restores the DownloadURL read at construction, so no test inherits
 * another's URL.
 */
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
    /// The version check against stubs/update-site, served by its serve.py on a free 127.0.0.1
    /// port; the DownloadURL setting points at it.
    /// </summary>
    [Collection("Device")]
    public class UpdateCheckTests : IDisposable
    {
        /// <summary>
        /// Owns the server process for one test; DownloadURL is changed in the constructor and left
        /// for the fixture's Dispose to restore.
        /// </summary>
        sealed class UpdateSite : IDisposable
        {
            /// <summary>
            /// The port is picked once per instance, so Url and the port handed to python3 always
            /// agree; the trailing slash lets tests append paths such as same/.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            /// <summary>
            /// Four folder levels up from the test binaries' folder, then stubs/update-site; the
            /// tests also compare downloads against files in this folder.
            /// </summary>
            public static readonly string Dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/update-site"));
            readonly Process server;

            // args: python3's arguments before the port; serve.py when none are given.
            public UpdateSite(bool serve = true, string args = null)
            {
                // Done even when serve is false, so the app is pointed at a port where nothing
                // listens.
                SetDownloadURL(Url);
                if (!serve)
                {
                    return;
                }
                server = Process.Start(new ProcessStartInfo("python3", (args ?? "\"" + Path.Combine(Dir, "serve.py") + "\"") + " " + new Uri(Url).Port)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                // The empty handlers with the asynchronous reads keep the redirected output and
                // error pipes drained, so a full pipe cannot stall the server.
                server.OutputDataReceived += (s, e) => { };
                server.ErrorDataReceived += (s, e) => { };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                // Polls up to 100 times, 50 ms apart (about 5 s), until a TCP connect succeeds; if
                // it never does the constructor still returns and the test fails on its first
                // request.
                for (int i = 0; i < 100; i++)
                {
                    try { new TcpClient("127.0.0.1", new Uri(Url).Port).Close(); break; }
                    catch (SocketException) { Thread.Sleep(50); }
                }
            }

            public void Dispose()
            {
                // server stays null when serve was false, so there is nothing to stop.
                if (server != null)
                {
                    // Waiting for exit ensures the process has ended before the next test starts
                    // its own server.
                    server.Kill();
                    server.WaitForExit();
                }
            }

            /// <summary>
            /// Port 0 lets the OS choose an unused port; the listener is stopped at once so python3
            /// can bind the same number.
            /// </summary>
            static int FreePort()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
        }

        // The folder of each test, with the zh-CN folder that the check downloads into.
        readonly string dir = Path.Combine(Path.GetTempPath(), "updatecheck-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the test instance is built, before this test changes the setting; Dispose
        /// writes it back.
        /// </summary>
        readonly string shippedURL = CConfig.GetDownloadURL();

        public UpdateCheckTests()
        {
            // Needed before any GetInfoString call, which the tests use to compare dialog texts
            // with the page's resources.
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            Directory.CreateDirectory(Path.Combine(dir, "zh-CN"));
        }

        public void Dispose()
        {
            // The folder is removed first; the URL is restored after.
            Directory.Delete(dir, true);
            SetDownloadURL(shippedURL);
        }

        /// <summary>
        /// Writes through reflection into CConfig's private static Configuration; only the
        /// in-memory settings change, as nothing here saves them. Removing before adding leaves the
        /// key holding only the new URL.
        /// </summary>
        static void SetDownloadURL(string url)
        {
            var config = (Configuration)typeof(CConfig).GetField("m_Config", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            config.AppSettings.Settings.Remove("DownloadURL");
            config.AppSettings.Settings.Add("DownloadURL", url);
        }

        /// <summary>
        /// Names of FormConnection's private methods, invoked by reflection: the check run at
        /// start-up and the one behind the new-version button.
        /// </summary>
        const string AtStart = "ISPToolOnlineDownload_ThreadForRun";
        const string FromButton = "ISPToolOnlineDownload_ThreadForButton";
        /// <summary>
        /// Written by the check thread, read by Dialog on the test thread; Check resets it so a
        /// failure from an earlier check is never reported again.
        /// </summary>
        static Exception checkFailure;

        // The page in a folder of its own, with config.xml as FormMain writes it at the first start.
        FormConnection NewPage()
        {
            // ShareParameter is static, so each call moves the whole app to this test's folder;
            // the path is joined with a backslash as the app does.
            ShareParameter.strCurrentDir = dir;
            ShareParameter.ConfigFilePath = ShareParameter.strCurrentDir + "\\config.xml";
            ShareParameter.Language = "en-US";
            OperateXML.CreateXMLFile();
            OperateXML.AddEXTFlashInfo();
            var page = new FormConnection();
            // Turned off before Show so its ticks do not run while Dialog pumps messages.
            Field<System.Windows.Forms.Timer>(page, "timer1").Enabled = false;
            page.Show();
            return page;
        }

        // The text that Mono's message box shows.
        static string Texts(Form box)
        {
            // msgbox_text is the private field in which Mono's message box form keeps its text.
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Starts a check as the page does: on an STA thread of its own.
        static Thread Check(FormConnection page, string method)
        {
            checkFailure = null;
            var check = new Thread(() =>
            {
                // An exception from the invoked method arrives as a TargetInvocationException; it
                // is stored rather than left unhandled, since an unhandled exception on any thread
                // ends the test process.
                try { typeof(FormConnection).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null); }
                catch (Exception e) { checkFailure = e; }
            }) { IsBackground = true };
            // Dialogs that the check creates belong to this thread, so it needs a single-threaded
            // apartment as the page's own threads have.
            check.SetApartmentState(ApartmentState.STA);
            check.Start();
            return check;
        }

        // The dialog that the check opens, or null when the check ends without one.
        static Form Dialog(Thread check, Form answered = null)
        {
            // Up to 500 rounds of 20 ms, about 10 s, before the test fails.
            for (int i = 0; i < 500; i++)
            {
                // Read before the scan, so a dialog opened in the thread's last moments is still
                // found before null is returned.
                bool ended = !check.IsAlive;
                Application.DoEvents();
                // OpenForms is copied before the search because dialogs open and close on the
                // check thread meanwhile; answered excludes a dialog that was just answered but is
                // still visible while it closes.
                Form dialog = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => !(f is FormConnection) && f != answered && f.Visible);
                if (dialog != null)
                {
                    return dialog;
                }
                if (ended)
                {
                    // The check ended without a dialog, so an exception it stored fails the test
                    // here.
                    Assert.Null(checkFailure);
                    return null;
                }
                Thread.Sleep(20);
            }
            Assert.Fail("the check neither ended nor opened a dialog");
            return null;
        }

        [Fact]
        public void StartShowsTheButtonOnlyForANewerVersion()
        {
            // ShowVersionUpgradeBox false makes a newer version show only the button, with no
            // dialog.
            using (var site = new UpdateSite())
            {
                var page = NewPage();
                var button = Field<Button>(page, "buttonNewVersion");
                ShareParameter.ShowVersionUpgradeBox = false;
                Assert.Null(Dialog(Check(page, AtStart)));
                Assert.True(button.Visible);
                // The button was created on the test thread, and the check's update of it has run
                // there too.
                Assert.False(button.InvokeRequired);

                // same/ serves the same version as the app, so the next check hides the button
                // again.
                SetDownloadURL(site.Url + "same/");
                Assert.Null(Dialog(Check(page, AtStart)));
                Assert.False(button.Visible);
                page.Close();
            }
        }

        [Fact]
        public void DontShowAgainHoldsAtNextStart()
        {
            using (new UpdateSite())
            {
                var page = NewPage();
                // With the box enabled the start-up check offers the newer version in a
                // VersionConfirmMessageBox.
                ShareParameter.ShowVersionUpgradeBox = true;
                var check = Check(page, AtStart);
                var box = Assert.IsType<VersionConfirmMessageBox>(Dialog(check));
                // The box belongs to the check thread, so its controls are changed through Invoke
                // on that thread.
                box.Invoke(new MethodInvoker(() =>
                {
                    ((CheckBox)box.Controls["checkBox_showagain"]).Checked = true;
                    ((Button)box.Controls["button_Cancel"]).PerformClick();
                }));
                // After Cancel the check ends with no further dialog.
                Assert.Null(Dialog(check));

                // The next start reads config.xml as FormMain does, and offers nothing.
                OperateXML.LoadValue(OperateXML.LoadXMLFile(ShareParameter.ConfigFilePath));
                Assert.False(ShareParameter.ShowVersionUpgradeBox);
                Assert.Null(Dialog(Check(page, AtStart)));
                page.Close();
            }
        }

        [Fact]
        public void ButtonOffersOnlyANewerVersion()
        {
            using (var site = new UpdateSite())
            {
                var page = NewPage();
                var check = Check(page, FromButton);
                Form offer = Dialog(check);
                // The offer is recognised by its caption.
                Assert.Equal(CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), offer.Text);
                // The folder dialog comes up modal on the page's thread; cancelled, the check ends.
                Form folder = null;
                // A forms timer ticks only while the test thread pumps messages, which Dialog
                // does; it finds the modal folder dialog, which runs on the test thread
                // (InvokeRequired false), and cancels it.
                var timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += (s, e) =>
                {
                    folder = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.Modal && !f.InvokeRequired);
                    if (folder != null)
                    {
                        timer.Stop();
                        folder.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                // Setting DialogResult closes the modal offer; the check then asks for a folder.
                offer.Invoke(new MethodInvoker(() => offer.DialogResult = DialogResult.OK));
                // The offer is excluded so its closing does not count as a new dialog.
                Assert.Null(Dialog(check, offer));
                // Proves the folder dialog appeared before the check ended.
                Assert.NotNull(folder);

                SetDownloadURL(site.Url + "same/");
                check = Check(page, FromButton);
                Form none = Dialog(check);
                // On the same-version site the button reports that there is no new version.
                Assert.Contains(CInfoStringName.GetInfoString("ISP_No_New_Version_Info"), Texts(none));
                none.Invoke(new MethodInvoker(() => none.DialogResult = DialogResult.OK));
                Assert.Null(Dialog(check, none));
                page.Close();
            }
        }

        [Fact]
        public void OfferedFileLandsWithItsSizeWhileProgressBarFormShowsIt()
        {
            using (var site = new UpdateSite())
            {
                string xml = Path.Combine(dir, "zh-CN", "ArteryDownloadResource.xml");
                var download = new URLDownload();
                // The assertion message carries the error text when the resource file cannot be
                // fetched.
                Assert.True(download.Download_ResourceFile("ArteryDownloadResource.xml", xml, out string error), error);
                string url = OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "URLEN");
                // URLEN and Size are read from the entry the download list gives for the tool.
                int size = int.Parse(OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "Size"));

                // As FormConnection: the bar is shown modally, the download thread sets it.
                var bar = new ProgressBarForm();
                download.SetShowProgressPercentEvent(bar.SetProgress);
                download.SetShowProgressInformationEvent(bar.SetOperationInfo);
                var info = bar.Controls.OfType<Label>().Single();
                bool offThread = false;
                // Turns true if any text change ran off the bar's own thread, so the final
                // assertion shows SetOperationInfo marshals its updates to it.
                info.TextChanged += (s, e) => offThread |= bar.InvokeRequired;
                bool ok = false;
                string saved = null;
                var worker = new Thread(() =>
                {
                    try { ok = download.Download_ResumeBreakPoint(url, dir + "\\", size, out saved); }
                    finally { bar.CloseBar(); }
                });
                // The worker starts only once the bar is shown, so CloseBar can never run before
                // the dialog exists.
                bar.Shown += (s, e) => worker.Start();
                // Blocks and pumps messages until the worker's finally closes the bar, whether or
                // not the download succeeded.
                bar.ShowDialog();

                Assert.True(ok, saved);
                // The saved file must be exactly the Size that the resource file announced.
                Assert.Equal(size, new FileInfo(saved).Length);
                Assert.Equal(100, bar.Controls.OfType<ProgressBar>().Single().Value);
                Assert.StartsWith(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info"), info.Text);
                Assert.False(offThread);
            }
        }

        [Fact]
        public void SecondDownloadInASessionLandsToo()
        {
            using (new UpdateSite())
            {
                var page = NewPage();
                // The page's own URLDownload is reused, so both downloads in the loop run through
                // one instance.
                var download = Field<URLDownload>(page, "m_URLDownload");
                string xml = Path.Combine(dir, "zh-CN", "ArteryDownloadResource.xml");
                Assert.True(download.Download_ResourceFile("ArteryDownloadResource.xml", xml, out string error), error);
                string url = OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "URLEN");
                int size = int.Parse(OperateXML.GetURLDownloadXMLElement(xml, "ArteryTool", "ISP Tool", "Size"));
                // The bar and its handlers as the page's constructor for FormMain sets them.
                var bar = new ProgressBarForm();
                // Puts the bar into the page's private field, where ShowProgressBar1 and
                // CloseProgressBar1 find it.
                typeof(FormConnection).GetField("frm_Progress1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, bar);
                download.SetShowProgressPercentEvent(page.SetProgressStep1);
                download.SetShowProgressInformationEvent(page.SetProgressBarInfo1);
                // Two folders in turn: the second download through the same instance and bar must
                // land as the first did.
                foreach (string folder in new[] { "a", "b" })
                {
                    // The button's check once a folder is chosen: its steps on a thread of its own.
                    string chosen = Directory.CreateDirectory(Path.Combine(dir, folder)).FullName + "\\", saved = null;
                    bool ok = false;
                    checkFailure = null;
                    var check = new Thread(() =>
                    {
                        try
                        {
                            page.ShowProgressBar1(1);
                            page.SetProgressBarInfo1(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info"));
                            Thread.Sleep(100);
                            ok = download.Download_ResumeBreakPoint(url, chosen, size, out saved);
                            page.CloseProgressBar1();
                        }
                        // A bar that could not be set is closed once its dialog is up.
                        catch (Exception e) { checkFailure = e; while (!bar.IsHandleCreated) ; page.CloseProgressBar1(); }
                    });
                    check.Start();
                    // The page and its bar belong to the test thread, so its messages are pumped
                    // until the check thread ends.
                    while (check.IsAlive) { Application.DoEvents(); Thread.Sleep(20); }
                    Assert.Null(checkFailure);
                    Assert.True(ok, saved);
                    Assert.Equal(100, bar.Controls.OfType<ProgressBar>().Single().Value);
                    // The saved bytes must equal the site's file exactly.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(UpdateSite.Dir, "ElroNex_V2.0.18.txt")), File.ReadAllBytes(saved));
                }
                page.Close();
            }
        }

        [Fact]
        public void StoppedSiteFailsWithItsMessage()
        {
            // serve false leaves the URL on a port with nothing behind it.
            using (var site = new UpdateSite(serve: false))
            {
                Assert.False(new URLDownload().Download_ResourceFile("ResourceXmlVersion.xml", Path.Combine(dir, "zh-CN", "ResourceXmlVersion.xml"), out string error));
                // The error text names the exception type raised by the failed request.
                Assert.Contains("WebException", error);
                var page = NewPage();
                // A failed start-up check shows no dialog.
                Assert.Null(Dialog(Check(page, AtStart)));
                var check = Check(page, FromButton);
                Form failed = Dialog(check);
                // The button's check reports the failure in an error box with the download-failed
                // text.
                Assert.Equal(CInfoStringName.GetInfoString("Messagebox_Error_Info"), failed.Text);
                Assert.Contains(CInfoStringName.GetInfoString("ISP_Download_Failed_Info"), Texts(failed));
                failed.Invoke(new MethodInvoker(() => failed.DialogResult = DialogResult.OK));
                Assert.Null(Dialog(check, failed));
                page.Close();
            }
        }

        [Fact]
        public void ResourceFileCutOffByATimeoutIsReleased()
        {
            // A raw TCP listener instead of UpdateSite, so the reply can be cut off mid-body.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Sends a part of the body, then nothing for longer than the read timeout.
            new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    // Content-Length promises 1000 bytes, but only five body bytes follow.
                    byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\n<?xml");
                    client.GetStream().Write(answer, 0, answer.Length);
                    Thread.Sleep(3000);
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
            string file = Path.Combine(dir, "zh-CN", "ResourceXmlVersion.xml");
            // The call must give up and return false during the server's 3 s silence.
            Assert.False(new URLDownload().Download_ResourceFile_sub("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ResourceXmlVersion.xml", file, out string error));
            // FileShare.None fails with an IOException while any handle to the file is still open,
            // so this checks the download released it.
            new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void ResumeFromASiteThatIgnoresTheRangeWritesTheFileAnew()
        {
            // Python's http.server does not honour Range headers and always sends the whole file
            // with status 200.
            using (new UpdateSite(args: "-m http.server --bind 127.0.0.1 --directory \"" + UpdateSite.Dir + "\""))
            {
                byte[] whole = File.ReadAllBytes(Path.Combine(UpdateSite.Dir, "ElroNex_V2.0.18.txt"));
                // A 50-byte head of the file stands for an interrupted earlier download.
                File.WriteAllBytes(Path.Combine(dir, "ElroNex_V2.0.18.txt"), whole.Take(50).ToArray());
                var download = new URLDownload();
                // No-op handlers, so the download can run without a progress form.
                download.SetShowProgressPercentEvent((max, current) => { });
                download.SetShowProgressInformationEvent(info => { });
                Assert.True(download.Download_ResumeBreakPoint("ElroNex_V2.0.18.txt", dir + "\\", whole.Length, out string saved), saved);
                // The result must be the whole file once, not the 50 old bytes followed by the
                // whole file.
                Assert.Equal(whole, File.ReadAllBytes(saved));
            }
        }
    }
}
