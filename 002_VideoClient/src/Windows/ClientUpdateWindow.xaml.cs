/*
 * Shows a modal progress window while an update package is downloaded over HTTP into a new
 * temporary directory and extracted with 7z.exe; the caller can then launch the extracted updater.
 * StartDownload starts a background task and then blocks in ShowDialog. The task reports status
 * through SetMessage, SetProgress and SetIndeterminate, which post to the window's Dispatcher, and
 * it ends the dialog through Quit, passing true only after extraction succeeds. StartDownload sets
 * tempDir and downloadedPath, which StartExtract, StartUpdate and Clear all read, so StartDownload
 * must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace VideoClient.Windows
{
    /// <summary>
    /// ClientUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClientUpdateWindow : Window
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ClientUpdateWindow));
        string serverIp;
        string downloadUrl;
        string updatePackage;
        int port = 3456;
        string updateClientName = "VideoClientUpdate.exe";
        public ClientUpdateWindow(string server, string nginxPort, string version)
        {
            this.InitializeComponent();
            this.serverIp = server;
            this.port = int.Parse(nginxPort);
            this.updatePackage = version;
            // The server argument is used as the full download URL.
            this.downloadUrl = server;
        }

        public string UpdateExePath { get; private set; }
   
        string tempDir;
        string downloadedPath;

        public bool StartDownload()
        {
            // A fresh GUID-named folder under the system temp path keeps the package, the
            // extracted files and the updater together in one place that Clear can delete.
            this.tempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            if (!Directory.Exists(this.tempDir))
            {
                try
                {
                    Directory.CreateDirectory(this.tempDir);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("创建临时目录失败: " + ex.Message);
                    return false;
                }
            }

            // The package file is named after the version argument; for example, "1.2.0" gives
            // 1.2.0.zip inside tempDir.
            this.downloadedPath = System.IO.Path.Combine(tempDir, this.updatePackage + ".zip");
            this.UpdateExePath = System.IO.Path.Combine(tempDir, updateClientName);

            progressBar1.IsIndeterminate = false;
            SetMessage("正在下载更新包");
            // Download and extraction run on a thread-pool task so that the dialog shown below
            // stays responsive; the task reaches the UI only through Dispatcher calls.
            Task.Factory.StartNew(()=>
                {
                    FileStream stream = null;
                    bool downloadSuccess = false;
                    try
                    {
                        // This first request only reads ContentLength, the total size used to
                        // compute percentages, and its response is closed before the real request
                        // is made.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.downloadUrl);
                        WebResponse webResponse = request.GetResponse();
                        long totalBytes = webResponse.ContentLength;
                        webResponse.Close();
                        long downloadBytes = 0;
                        // If a partial file exists, writing continues at its end, and the second
                        // request asks only for the remaining bytes with a Range header starting
                        // at that offset.
                        if (File.Exists(this.downloadedPath))
                        {
                            stream = File.OpenWrite(this.downloadedPath);
                            downloadBytes = stream.Length;
                            stream.Seek(downloadBytes, SeekOrigin.Begin);
                        }
                        else
                        {
                            stream = new FileStream(this.downloadedPath, FileMode.Create);
                        }
                        request = (HttpWebRequest)WebRequest.Create(this.downloadUrl);
                        if (downloadBytes > 0)
                        {
                            request.AddRange(downloadBytes);
                        }

                        webResponse = request.GetResponse();
                        Stream responseStream = webResponse.GetResponseStream();
                        DateTime last_time = DateTime.Now;
                        byte[] buffer = new byte[4096];
                        int size = 0;
                        while ((size = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            stream.Write(buffer, 0, size);
                            downloadBytes += size;
                            DateTime now_time = DateTime.Now;
                            // Progress is pushed at most about once every 1.5 seconds so the
                            // Dispatcher is not flooded, and it is skipped when the length is 0 to
                            // avoid dividing by zero. For example, 2,048,000 of 4,096,000 bytes
                            // gives 50.
                            if ((now_time - last_time).TotalMilliseconds > 1500 && totalBytes != 0)
                            {
                                double progress = downloadBytes * 100.0 / totalBytes;
                                SetProgress(progress);
                                last_time = now_time;
                            }
                        }
                        responseStream.Close();
                        SetProgress(100);
                        SetMessage("下载已完成");
                        downloadSuccess = true;
                    }
                    catch (Exception e)
                    {
                        logger.Error("下载出现错误", e);
                        MessageBox.Show("下载更新包失败");
                        // On any download error the dialog closes with false, so StartDownload
                        // returns false and no extraction is attempted.
                        Quit(false);
                    }
                    finally
                    {
                        // The file is closed in the finally block, so the package is complete on
                        // disk before StartExtract hands it to 7z.exe.
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                    if (downloadSuccess)
                    {
                        StartExtract();
                    }
                });
            // Blocks until the task's call to Quit sets DialogResult; that value becomes the
            // method's result.
            return this.ShowDialog().Value;
        }

        public bool StartUpdate()
        {
            // The updater is looked for at the top level of tempDir, where the package was
            // extracted; if it is absent, the method returns false without launching anything.
            string updateExePath = System.IO.Path.Combine(this.tempDir, updateClientName);
            if (System.IO.File.Exists(updateExePath))
            {
                try
                {
                    // The running application's full path is passed as the only argument, quoted
                    // so that a path with spaces stays one argument; the updater runs with tempDir
                    // as its working directory.
                    string appPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, System.AppDomain.CurrentDomain.SetupInformation.ApplicationName);
                    System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                    psi.FileName = updateExePath;
                    psi.WorkingDirectory = this.tempDir;
                    psi.Arguments = string.Format("\"{0}\"", appPath);
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo = psi;
                    return process.Start();
                }
                catch (Exception e)
                {
                    MessageBox.Show("启动更新程序异常: " + e.Message);
                    return false;
                }
            }
            else
            {
                MessageBox.Show("更新包中没有有效的更新程序, 请联系管理员");
                return false;
            }
        }

        public void Clear()
        {
            try
            {
                // Deletes the whole temporary directory recursively; any failure, such as a file
                // still in use, is ignored.
                System.IO.Directory.Delete(this.tempDir, true);
            }
            catch 
            {
            }
        }

        private void Quit(bool dialogResult)
        {
            // Invoke runs this on the UI thread and waits for it, because DialogResult and Close
            // must be set on the window's own thread; setting DialogResult ends ShowDialog.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.DialogResult = dialogResult;
                this.Close();
            }));
        }

        /// <summary>
        /// Runs on the download task's thread after a successful download, and every path ends the
        /// dialog through Quit, passing true only when 7-Zip prints its success line.
        /// </summary>
        private void StartExtract()
        {
            SetMessage("正在解压更新包");
            SetIndeterminate(true);
            bool extractSuccess = false;
            string _7zApp = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "7z.exe");
            if (System.IO.File.Exists(_7zApp))
            {
                try
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = _7zApp;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    // The x command extracts with full paths into the -o directory, and -y answers
                    // yes to every prompt, such as overwriting a file.
                    process.StartInfo.Arguments = string.Format("x \"{0}\" -o\"{1}\" -y",this.downloadedPath, tempDir);
                    logger.InfoFormat("开始启动解压进程");
                    if (process.Start())
                    {
                        StreamReader sr = process.StandardOutput;
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            // Substring(10) drops the 10-character word "Extracting", so the
                            // status shows only the rest of the line.
                            if (line.StartsWith("Extracting", StringComparison.InvariantCultureIgnoreCase))
                            {
                                SetMessage("正在解压" + line.Substring(10));
                            }
                            // Reading stops at the first line that starts with Error or Everything
                            // is Ok; if the output ends with neither, extractSuccess stays false.
                            if (line.Trim().StartsWith("Error", StringComparison.InvariantCultureIgnoreCase))
                            {
                                extractSuccess = false;
                                break;
                            }
                            else if (line.Trim().StartsWith("Everything is Ok", StringComparison.InvariantCultureIgnoreCase))
                            {
                                extractSuccess = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        logger.Error("启动解压进程失败");
                        extractSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("启动程序异常", ex);
                    extractSuccess = false;
                }
            }
            else
            {
                logger.ErrorFormat("没有找到解压程序");
                extractSuccess = false;
            }
            if (extractSuccess)
            {
                SetMessage("解压更新包完成");
                Quit(true);
            }
            else
            {
                MessageBox.Show("解压更新包失败");
                Quit(false);
            }
        }

        /// <summary>
        /// These setters can be called from the download thread because BeginInvoke queues the
        /// change on the UI thread and returns without waiting.
        /// </summary>
        public void SetMessage(string message)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.textBlockMessage.Text = message;
            }));
        }

        public void SetProgress(double progress)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.progressBar1.Value = progress;
            }));
        }

        public void SetIndeterminate(bool isIndeterminate)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.progressBar1.IsIndeterminate = isIndeterminate;
            }));
        }
    }
}
