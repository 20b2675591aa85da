/*
 * Downloads files over HTTP or HTTPS into local files and reports progress through two events.
 * Download_ResourceFile builds a full URL from a configured or language-chosen base and streams
 * the file to a given path. Download_ResumeBreakPoint adjusts the URL and passes it to a download
 * that can continue a partial local file with a Range request. Both lower-level methods set
 * process-wide ServicePointManager options and try a direct connection first, then retry once
 * through the system proxy. They return false on failure, with the exception text in errorInfo.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;

namespace RenvaTix
{
    class URLDownload
    {
        //每次处理的最大长度，减少内存的使用
        private const int MAX_LENGTH_EACHTIME = 512;
        //资源下载网站超时时间时间：2秒
        private const int DOWNLOAD_RESFILE_TIMEOUT = 2000;
        //升级文件下载网站超时时间时间：10秒
        private const int DOWNLOAD_UPGRADEFILE_TIMEOUT = 10000;

        /// <summary>
        /// Percent progress is always reported with maxn = 100 and currentn as the whole
        /// percentage; the information delegate receives a ready-made status line.
        /// </summary>
        public delegate void ShowProgressPercentDelegate(int maxn, int currentn);
        public delegate void ShowProgressInformationDelegate(string cResult);
        public event ShowProgressPercentDelegate ShowProgressPercentEvent;
        public event ShowProgressInformationDelegate ShowProgressInformationEvent;

        public URLDownload()
        {
        }

        /// <summary>
        /// Plain assignment replaces any handler already attached rather than adding to it; the
        /// resumable download invokes these events without a null check, so they must be set first.
        /// </summary>
        public void SetShowProgressPercentEvent(ShowProgressPercentDelegate tempEvent)
        {
            ShowProgressPercentEvent = tempEvent;
        }

        public void SetShowProgressInformationEvent(ShowProgressInformationDelegate tempEvent)
        {
            ShowProgressInformationEvent = tempEvent;
        }


        //下载Resource File
        public bool Download_ResourceFile(string StrUrl, string StrFileName,out string errorInfo)
        {
            // The host is the DownloadURL setting when ElroNex.exe.config has it; otherwise it
            // depends on the language setting: any language string containing "en-" goes to the
            // English site, all others go to the Chinese site.
            string StrUrl_temp = string.Empty;
            //这再次添加HTTPS的理由是：
            //Win10系统会自动将HTTPS转成HTTP
            string strDownloadURL = CConfig.GetDownloadURL();
            // A configured base URL takes priority over the language choice; StrUrl is appended to
            // it as given, so the base must carry its own trailing slash.
            if (strDownloadURL != null)
            {
                StrUrl_temp = strDownloadURL + StrUrl;
            }
            else if (ShareParameter.Language.IndexOf("en-") != -1)
            {
                StrUrl_temp = "https://www.mcuvendor.example/download/" + StrUrl;
            }
            else
            {
                StrUrl_temp = "https://cn.mcuvendor.example/download/" + StrUrl;
            }
            // Returns the sub-method's result unchanged; errorInfo is "OK" on success or the
            // exception text on failure.
            if (Download_ResourceFile_sub(StrUrl_temp, StrFileName, out errorInfo) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //证书验证
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the chain, name and availability checks all
            // passed, so self-signed or mismatched certificates make the request fail.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        //下载Resource File
        public bool Download_ResourceFile_sub(string StrUrl, string StrFileName, out string errorInfo)
        {
            // Stays "OK" unless an exception is caught, in which case it is replaced by that
            // exception's text.
            errorInfo = "OK";
            // Both ServicePointManager settings here are static, so they affect every later
            // request in the process, not just this download.
            ServicePointManager.DefaultConnectionLimit = 50;//定义最大连接数
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);//添加这一行代码

            HttpWebRequest httprequest = null;
            HttpWebResponse httpresponse = null;
            FileStream filestream = null;
            if (StrUrl.StartsWith("https"))
            {
                try
                {
                    // Setting SecurityProtocol can throw on a platform that lacks one of these
                    // versions; that is reported as a failed download before any connection is
                    // made.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch (Exception ex)
                {
                    errorInfo = ex.ToString();
                    return false;
                }
            }
            try
            {
                //创建WebRequest对象
                try
                {
                    // First attempt goes out with no proxy; any failure, including a timeout after
                    // 3 seconds or an HTTP error status, falls into the catch below.
                    httprequest = (HttpWebRequest)WebRequest.Create(StrUrl);
                    httprequest.Method = "GET";
                    httprequest.Timeout = 3000;
                    httprequest.KeepAlive = false;
                    httprequest.Proxy = null;
                    httpresponse = (HttpWebResponse)httprequest.GetResponse();
                }
                catch
                {
                    //释放连接
                    if (httprequest != null)
                    {
                        // The failed request is aborted to release its connection before a second
                        // request is built.
                        httprequest.Abort();
                        httprequest = null;
                    }
                    httprequest = (HttpWebRequest)WebRequest.Create(StrUrl);
                    httprequest.Method = "GET";
                    httprequest.Timeout = 3000;
                    httprequest.KeepAlive = false;
                    // The retry uses the system proxy settings; if it also fails, the exception
                    // goes to the outer catch and the method returns false.
                    IWebProxy proxy = WebRequest.GetSystemWebProxy();
                    httprequest.Proxy = proxy;
                    httpresponse = (HttpWebResponse)httprequest.GetResponse();
                }
                Stream responsestream = httpresponse.GetResponseStream();
                // FileMode.Create truncates an existing file, so a resource download always starts
                // from an empty file.
                filestream = new FileStream(StrFileName, FileMode.Create);
                // A read that stalls longer than 2 seconds throws and ends the download as a
                // failure, possibly leaving a partial file behind.
                responsestream.ReadTimeout = DOWNLOAD_RESFILE_TIMEOUT;
                //创建本地文件写入流
                byte[] bArr = new byte[MAX_LENGTH_EACHTIME];
                int size = 0;
                // Reads at most 512 bytes per call and writes exactly the count returned; a count
                // of 0 marks the end of the response.
                size = responsestream.Read(bArr, 0, MAX_LENGTH_EACHTIME);
                while (size > 0)
                {
                    filestream.Write(bArr, 0, size);
                    size = responsestream.Read(bArr, 0, MAX_LENGTH_EACHTIME);
                }
                //关闭资源
                filestream.Close();
                responsestream.Close();
                if (httpresponse != null)
                {
                    httpresponse.Close();
                    httpresponse = null;
                }

                if (httprequest != null)
                {
                    httprequest.Abort();
                    httprequest = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure every resource opened so far is released; the partly written file is
                // closed but not deleted.
                if (httpresponse != null)
                {
                    httpresponse.Close();
                    httpresponse = null;
                }

                if (httprequest != null)
                {
                    httprequest.Abort();
                    httprequest = null;
                }
                if (filestream != null)
                {
                    filestream.Close();
                }
                errorInfo = ex.ToString();
                return false;
            }
        }

        //断点下载
        public bool Download_ResumeBreakPoint(string StrUrl, string DirectName, int DownloadLength, out string errorInfo)
        {
            // With the DownloadURL setting the file is fetched by its name from that site, as it is.
            string strDownloadURL = CConfig.GetDownloadURL();
            if (strDownloadURL != null)
            {
                // With a configured site only the last path segment of the given URL is kept, e.g.
                // ".../fw/app.bin" becomes base + "app.bin".
                StrUrl = strDownloadURL + CreateFileName(StrUrl);
            }
            //先添加HTTPS的理由是：
            //对于某些PC系统，会自动将HTTPS升级为HTTP，然后双方就通信不了
            //所以现在添加HTTPS协议
            else if (StrUrl.StartsWith("https") == false)
            {
                StrUrl = StrUrl.Replace("http", "https"); 
            }
            // On success errorInfo holds the full local path of the downloaded file rather than
            // "OK".
            if (Download_ResumeBreakPoint_sub(StrUrl, DirectName, DownloadLength, out errorInfo) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //断点下载
        public bool Download_ResumeBreakPoint_sub(string StrUrl, string DirectName, int DownloadLength,out string errorInfo)
        {
            // The local file is DirectName concatenated with the URL's last segment, so DirectName
            // needs its own trailing separator.
            errorInfo = "OK";
            //通过StrUrl获取文件名
            string StrFileName = DirectName + CreateFileName(StrUrl);
            //创建FileStream
            FileStream fs = null;
            ServicePointManager.DefaultConnectionLimit = 50;//定义最大连接数
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);//添加这一行代码

            HttpWebRequest httprequest = null;
            HttpWebResponse httpresponse = null;
            if (StrUrl.StartsWith("https"))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch (Exception ex)
                {
                    errorInfo = ex.ToString();
                    return false;
                }
            }
            try
            {
                // Bytes already on disk; this becomes the Range start and the starting count for
                // progress.
                long startLength = 0;
                //若当前路径下已有文件，则在其基础上继续续传
                if (File.Exists(StrFileName) && DownloadLength != 0) //硬盘中若存在此文件,且当前文件夹中的文件字节数不为0
                {
                    // OpenWrite keeps the existing bytes and starts at position 0, so seeking
                    // startLength from the current position lands at the end of the existing data.
                    fs = File.OpenWrite(StrFileName);
                    startLength = fs.Length;
                    if (startLength < DownloadLength)
                    {
                        //把当前指针从CurrentPosition位置向后移startLength个len
                        fs.Seek(startLength, SeekOrigin.Current);
                    }
                    else if (startLength == DownloadLength)
                    {
                        // A file already of the expected size counts as complete: progress jumps
                        // to 100 and no request is made.
                        fs.Close();
                        ShowProgressPercentEvent.Invoke(100, 100);
                        errorInfo = StrFileName;
                        return true;
                    }
                    else
                    {
                        fs.Close();
                        // A local file larger than expected cannot be a prefix of the target, so
                        // it is truncated and the download starts from byte 0.
                        fs = new FileStream(StrFileName, FileMode.Create);
                        startLength = 0;
                    }
                }
                else //若当前文件夹中没有文件，则创建一个新的文件
                {
                    //创建本地文件
                    fs = new FileStream(StrFileName, FileMode.Create);
                    startLength = 0;
                }

                if (DownloadLength != 0 && startLength == DownloadLength)
                {
                    fs.Close();
                    ShowProgressPercentEvent.Invoke(100, 100);
                    errorInfo = StrFileName;
                    return true;
                }
                try
                {
                    //创建WebRequest对象
                    httprequest = (HttpWebRequest)WebRequest.Create(StrUrl);
                    httprequest.Method = "GET";
                    httprequest.Timeout = 3000;
                    httprequest.KeepAlive = false;
                    if (startLength > 0)
                    {
                        // Asks for the bytes from startLength to the end of the file; the cast to
                        // int limits resuming to offsets below 2 GB.
                        httprequest.AddRange((int)startLength);//添加断点
                    }
                    httprequest.Proxy = null;
                    httpresponse = (HttpWebResponse)httprequest.GetResponse();
                }
                catch
                {
                    //释放连接
                    if (httprequest != null)
                    {
                        httprequest.Abort();
                        httprequest = null;
                    }
                    httprequest = (HttpWebRequest)WebRequest.Create(StrUrl);
                    httprequest.Method = "GET";
                    httprequest.Timeout = 3000;
                    httprequest.KeepAlive = false;
                    if (startLength > 0)
                    {
                        // The proxy retry repeats the same Range header so the resume point is
                        // kept.
                        httprequest.AddRange((int)startLength);//添加断点
                    }
                    IWebProxy proxy = WebRequest.GetSystemWebProxy();
                    httprequest.Proxy = proxy;
                    httpresponse = (HttpWebResponse)httprequest.GetResponse();
                }
                // A server that ignores the range answers 200 with the whole file, which then
                // replaces the partial one.
                if (startLength > 0 && httpresponse.StatusCode != HttpStatusCode.PartialContent)
                {
                    // Clearing the file also resets the write position to 0, so the full body is
                    // written from the start.
                    fs.SetLength(0);
                    startLength = 0;
                }
                Stream responsestream = httpresponse.GetResponseStream();
                // Each read may wait up to 10 seconds before the download fails, longer than for
                // resource files.
                responsestream.ReadTimeout = DOWNLOAD_UPGRADEFILE_TIMEOUT;
                //创建本地字节流
                byte[] bArr = new byte[MAX_LENGTH_EACHTIME];
                int size = 0;
                string strFormatstr = string.Empty;
                int CurPercent = 0;
                // DownloadLength is the expected total size; 0 means unknown, and then only a byte
                // count is shown, without a percentage.
                int DownLength = DownloadLength;
                int DownLoadAlreadyLength = (int)startLength;
                int unitPercent = 0;
                size = responsestream.Read(bArr, 0, MAX_LENGTH_EACHTIME);
                while (size > 0)
                {
                    // The count includes the resumed bytes, so percentages are of the whole file
                    // and not just of this response.
                    DownLoadAlreadyLength += size;
                    if (DownLength != 0)
                    {
                        //计算百分比
                        unitPercent = (int)((DownLoadAlreadyLength * 1.0 / DownLength) * 100);
                        // Events fire only when the whole percentage rises, so a known-size
                        // download raises at most about 100 updates however many reads it takes.
                        if (unitPercent > CurPercent)
                        {
                            CurPercent = unitPercent;
                            strFormatstr = GetLengthUnitInfo(DownLoadAlreadyLength) + "/" + GetLengthUnitInfo(DownLength);
                            ShowProgressInformationEvent.Invoke(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info") + strFormatstr);
                            ShowProgressPercentEvent.Invoke(100, CurPercent);
                        }
                    }
                    else 
                    {
                        strFormatstr = GetLengthUnitInfo(DownLoadAlreadyLength);
                        ShowProgressInformationEvent.Invoke(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info") + strFormatstr);
                    }
                    //写入本地文件
                    fs.Write(bArr, 0, size);
                    size = responsestream.Read(bArr, 0, MAX_LENGTH_EACHTIME);
                }
                //关闭资源
                fs.Close();
                responsestream.Close();
                if (httpresponse != null)
                {
                    httpresponse.Close();
                    httpresponse = null;
                }
                if (httprequest != null)
                {
                    httprequest.Abort();
                    httprequest = null;
                }
                //最后赋值文件名
                errorInfo = StrFileName;
                return true;
            }
            catch (Exception ex)
            {
                //关闭资源
                if (httpresponse != null)
                {
                    httpresponse.Close();
                    httpresponse = null;
                }
                if (httprequest != null)
                {
                    httprequest.Abort();
                    httprequest = null;
                }
                if (fs != null)
                {
                    fs.Close();
                }
                // The partial file is kept on failure, so the next call with the same
                // DownloadLength resumes from its current size.
                errorInfo = ex.ToString();
                return false;
            }
        }

        private string GetLengthUnitInfo(int totalNum)
        {
            string strFormatstr = string.Empty;
            //1048576 = 1024 * 1024;1073741824 = 1024 * 1024 * 1024
            double totalc = totalNum;
            // Thresholds are strict, so exactly 1024 bytes prints "1024.00Bytes" while 1536 prints
            // "1.50KBytes"; the text always has two decimals.
            if (totalNum > 1073741824)
            {
                totalc = totalNum * 1.0 / 1073741824.0;
                strFormatstr = totalc.ToString("f2") + "GBytes";
            }
            else if (totalNum > 1048576)
            {
                totalc = totalNum * 1.0 / 1048576.0;
                strFormatstr = totalc.ToString("f2") + "MBytes";
            }
            else if (totalNum > 1024)
            {
                totalc = totalNum * 1.0 / 1024;
                strFormatstr = totalc.ToString("f2") + "KBytes";
            }
            else
            {
                totalc = totalNum;
                strFormatstr = totalc.ToString("f2") + "Bytes";
            }
            return strFormatstr;
        }

        //创建文件名
        public static string CreateFileName(string url)
        {
            return url.Substring(url.LastIndexOf("/") + 1).Trim();
        }

    }
}
