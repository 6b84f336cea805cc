/*
 * Runs a client update in the background. The constructor takes the path of the client executable
 * as its only command-line argument and records that executable's folder and file name. It then
 * starts StartUpdate on a worker thread. StartUpdate ends the running client, backs up the install
 * folder, copies the update files over it, and restores the backup if the copy fails or throws.
 * The worker thread reports progress through the Dispatcher-based UI setters and blocking message
 * dialogs, and Quit always runs last to close the log and shut down the application.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace ClientUpdate
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Name of the folder, under the updater's base directory, that holds the new client files;
        /// StartUpdate joins it to that directory with Path.Combine.
        /// </summary>
        private const string StudioUpdateDirName = @"";
        /// <summary>
        /// Set only after BackupDir succeeds, so the exception handler in StartUpdate rolls back
        /// only when a backup was made.
        /// </summary>
        bool _isBackup = false;
        /// <summary>
        /// Folder of the client executable named on the command line; this is the folder that is
        /// backed up, overwritten and rolled back.
        /// </summary>
        string _currentInstallDir = null;
        string _exeName = null;

        public MainWindow()
        {
            InitializeComponent();
            // init log
            Utils.InitializeLog();

            Utils.WriteLog("开始读取系统变量");
            // read params
            string[] args = Environment.GetCommandLineArgs();
            // Element 0 is the updater's own path, so the length must be exactly 2: the updater
            // plus the client executable path. Any other count logs each argument and quits
            // without updating.
            if (args.Length != 2)
            {
                Utils.WriteLog("输入参数不正确: {0}", Environment.CommandLine);
                for (int i = 0; i < args.Length; i++)
                {
                    Utils.WriteLog("输入参数{0} - {1}", i, args[i]);
                }
                Quit();
                return;
            }

            //find exe
            FileInfo studio = new FileInfo(args[1]);
            if (!studio.Exists)
            {
                Utils.WriteLog("Invalid File: {0}", studio.FullName);
                Quit();
                return;
            }

            // For an argument like C:\Client\App.exe this gives the folder C:\Client and the name
            // App.exe.
            _currentInstallDir = studio.Directory.FullName;
            _exeName = studio.Name;
            
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Utils.WriteLog("开始更新软件, 程序安装目录:{0}", _currentInstallDir);
            // The update runs on a thread-pool thread, so every UI change it makes has to go
            // through the Dispatcher.
            Task.Factory.StartNew(StartUpdate);
        }

        /// <summary>
        /// Runs on the worker thread, and the order of its steps matters: stop the client, check
        /// for the update folder, back up, copy, and roll back on failure. The client is stopped
        /// before the update folder is checked, so a missing update folder still leaves the client
        /// closed.
        /// </summary>
        private void StartUpdate()
        {
            try
            {
                // stop client
                SetMessage("开始关闭已有客户端");
                Utils.WriteLog("开始关闭已有客户端");
                // Ends the running client before any files are copied, since a running
                // executable's files can be locked.
                StopClients();

                string studioUpdateDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StudioUpdateDirName);
                if (!Directory.Exists(studioUpdateDir))
                {
                    Utils.WriteLog("没有找到更新目录:{0}", studioUpdateDir);
                    Utils.ShowMessage("更新包内没有包含有效的更新程序");
                    return;
                }
                if (Directory.Exists(_currentInstallDir))
                {
                    SetMessage("开始备份客户端");
                    Utils.WriteLog("开始备份客户端");
                    if (!BackupDir(_currentInstallDir))
                    {
                        Utils.ShowMessage("备份客户端失败");
                        return;
                    }
                    _isBackup = true;
                }

                // copy
                if (UpdateStudio(studioUpdateDir))
                {
                    Utils.WriteLog("更新客户端成功");
                    Utils.ShowMessage("更新完成");
                }
                else
                {
                    // ShowMessage blocks this thread until the dialog is closed, so the rollback
                    // starts only after the user dismisses it.
                    Utils.ShowMessage("更新客户端失败");
                    Rollback(_currentInstallDir);
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog("更新遇到异常:{0}", e.Message);
                if (_isBackup)
                {
                    Rollback(_currentInstallDir);  
                }            
            }
            finally
            {
                // Runs on every path, including the early returns, so the updater always closes
                // its log and exits.
                Quit();
            }
        }

        /// <summary>
        /// The log is closed first. Shutdown is sent to the UI thread with Invoke, so the call
        /// works both from the constructor and from the worker thread.
        /// </summary>
        private void Quit()
        {
            Utils.CloseLog();
            this.Dispatcher.Invoke(new Action(()=>{
                Application.Current.Shutdown();
            }));
            
        }

        /// <summary>
        /// Copies the update folder over the install folder and overwrites files with the same
        /// name. Files found only in the install folder stay in place. Any exception is logged and
        /// turned into false.
        /// </summary>
        bool UpdateStudio(string updateDir)
        {
            SetMessage("开始更客户端");


            try
            {
                Utils.WriteLog("开始复制客户端: {0}=>{1}", updateDir, _currentInstallDir);
                Utils.CopyDir(updateDir, _currentInstallDir);
                Utils.WriteLog("更新客户端完成");
                return true;
            }
            catch (Exception e)
            {
                Utils.WriteLog("更新客户端异常：{0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// The backup is a sibling folder with ".bak" appended, for example C:\Client becomes
        /// C:\Client.bak. An older backup is deleted first, and a failure to delete or copy returns
        /// false.
        /// </summary>
        bool BackupDir(string toBackupDirPath)
        {
            DirectoryInfo backupDestDir = new DirectoryInfo(toBackupDirPath + ".bak");
            if (backupDestDir.Exists)
            {
                Utils.WriteLog("备份{0}已存在, 开始清除已有备份", backupDestDir.FullName);
                try
                {
                    backupDestDir.Delete(true);
                    Utils.WriteLog("清除已有备份{0}完成", backupDestDir.FullName);
                    // Clears the cached Exists state after the delete.
                    backupDestDir.Refresh();
                }
                catch (Exception e)
                {
                    Utils.WriteLog("删除已有备份{0}失败: {1}", backupDestDir.FullName, e.Message);
                    return false;
                }
            }

            try
            {
                Utils.WriteLog("开始备份{0}", toBackupDirPath);
                Utils.CopyDir(toBackupDirPath, backupDestDir.FullName);
                return true;
            }
            catch (Exception e)
            {
                Utils.WriteLog("备份{0}失败: {1}", toBackupDirPath, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Swaps the ".bak" folder back into place. If there is no backup folder, nothing changes.
        /// Errors are logged and never rethrown.
        /// </summary>
        void Rollback(string toRollbackDir)
        {
            Utils.WriteLog("开始回滚{0}", toRollbackDir);

            string backupDir = toRollbackDir + ".bak";
            if (Directory.Exists(backupDir))
            {
                if (Directory.Exists(toRollbackDir))
                {
                    try
                    {
                        Directory.Delete(toRollbackDir, true);
                    }
                    catch (Exception e)
                    {
                        Utils.WriteLog("删除当前目录{0}异常：{1}", toRollbackDir, e.Message);
                    }
                }
                try
                {
                    // Directory.Move needs the destination to be absent, so if the delete above
                    // failed, this move fails too and is only logged.
                    Directory.Move(backupDir, toRollbackDir);
                }
                catch (Exception e)
                {
                    Utils.WriteLog("恢复原有目录{0}异常：{1}", toRollbackDir, e.Message);
                }
            }
        }

        /// <summary>
        /// Process names exclude the extension. The last four characters are cut off, so App.exe
        /// becomes App. A name shorter than four characters makes Substring throw, and
        /// StartUpdate's handler catches that.
        /// </summary>
        void StopClients()
        {
            if (!string.IsNullOrEmpty(_exeName))
            {
                string processName = _exeName.Substring(0, _exeName.Length - 4);
                Utils.KillProcess(processName);
                // Gives the ended processes extra time to release their files before the backup
                // starts.
                System.Threading.Thread.Sleep(5000);
            }
        }
        #region UI相关方法
        /// <summary>
        /// BeginInvoke queues the text change on the UI thread and returns at once, so the worker
        /// thread never waits on the UI.
        /// </summary>
        public void SetMessage(string message)
        {
            this.Dispatcher.BeginInvoke((System.Action)delegate
            {
                textBlockMessage.Text = message;
            });
        }

        public void SetProgress(double progress)
        {
            this.Dispatcher.BeginInvoke((System.Action)delegate{
                progressBar1.Value = progress;
            });
        }

        public void SetIndeterminate(bool isIndeterminate)
        {
            this.Dispatcher.BeginInvoke((System.Action)delegate{
                progressBar1.IsIndeterminate = isIndeterminate;
            });
        }
        #endregion
    }
}
