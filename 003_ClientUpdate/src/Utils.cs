/*
 * Shared helpers for the updater: a daily log file, registry read and write of two executable
 * paths, command-line lookup, ending processes, modal messages and recursive folder copies. The
 * log writer is one static field. InitializeLog must run before WriteLog has any effect, and
 * CloseLog ends it. The two CopyDir overloads treat failure differently: the string version throws
 * at the first error, while the DirectoryInfo version logs each failed file and keeps going.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Threading;


namespace ClientUpdate
{
    class Utils
    {
        public const string IV007RegKey = @"SOFTWARE\JalmeBex\IV007";
        public const string CaseCenterRegKeyName = "CaseCenterExecutable";
        public const string StudioKeyName = "StudioExecutable";
        public const string DefaultInstallDir = @"c:\IV007InstallationDir";

        #region 日志相关
        /// <summary>
        /// Stays null if InitializeLog failed, and every logging method checks for that.
        /// </summary>
        static StreamWriter logFileWriter = null;
        public static void InitializeLog()
        {
            try
            {
                // Writes to the user's Personal folder with one file per calendar day. Passing
                // append false means a second run on the same day replaces that day's log.
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    string.Format("VideoClientUpdate{0}.log", DateTime.Now.ToString("yyyyMMdd")));
                logFileWriter = new StreamWriter(logPath, false);
            }
            catch
            {
                
            }
        }
        public static void CloseLog()
        {
            try
            {
                if (logFileWriter != null)
                {
                    logFileWriter.Flush();
                    logFileWriter.Close();
                }
            }
            catch
            {
                
            } 
        }

        /// <summary>
        /// Each line is flushed right away, so the log is complete even if the process ends without
        /// CloseLog. Formatting or write errors are swallowed.
        /// </summary>
        public static void WriteLog(string format, params object[] args)
        {
            if (logFileWriter != null)
            {
                try
                {
                    logFileWriter.WriteLine(format, args);
                    logFileWriter.Flush();
                }
                catch
                {

                }
            }
        }
        #endregion

        #region 读取客户端执行程序
        /// <summary>
        /// Returns true whenever the key opens, even if both values are missing. A missing value
        /// gives null from GetValue, ToString then throws, and the path becomes empty. False, with
        /// both paths empty, means the key is absent or could not be opened.
        /// </summary>
        public static bool ReadIV007Executable(out string caseCenterPath, out string studioPath)
        {
            try
            {
                RegistryKey local = Registry.LocalMachine.OpenSubKey(IV007RegKey, false);
                if (local != null)
                {
                    try
                    {
                        caseCenterPath = local.GetValue(CaseCenterRegKeyName).ToString();
                    }
                    catch
                    {
                        caseCenterPath = string.Empty;
                    }
                    try
                    {
                        studioPath = local.GetValue(StudioKeyName).ToString();
                    }
                    catch
                    {
                        studioPath = string.Empty;
                    }
                    local.Close();
                    return true;
                }
            }
            catch
            {

            }
            caseCenterPath = studioPath = string.Empty;
            return false;
        }

        /// <summary>
        /// OpenSubKey returns null for a missing key, and the SetValue call on it then throws and
        /// gives false, so the key has to exist already.
        /// </summary>
        public static bool WriteIV007Executable(string caseCenterExe, string iv007Exe)
        {
            try
            {
                RegistryKey local = Registry.LocalMachine.OpenSubKey(IV007RegKey, true);
                local.SetValue(CaseCenterRegKeyName, caseCenterExe, RegistryValueKind.String);
                local.SetValue(StudioKeyName, iv007Exe, RegistryValueKind.String);
                local.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 读取命令行参数
        /// <summary>
        /// The key is matched without regard to case, and the next element is returned. For
        /// example, with args {"-dir","C:\x"} the key "-DIR" gives "C:\x".
        /// </summary>
        public static string GetArgument(string key, string[] args, string defaultValue)
        {
            if (args != null)
            {
                // The loop stops one element short because the last element has no value after it.
                for (int i=0;i<args.Length-1;i++)
                {
                    if (string.Compare(key, args[i], true)==0)
                    {
                        return args[i + 1];
                    }
                }
            }
            return defaultValue;
        }
        #endregion

        #region 关闭进程

        /// <summary>
        /// Each matching process is ended on its own. Kill does not wait for exit, so HasExited is
        /// checked and Kill is tried once more. Errors are logged per process, and the loop moves
        /// on.
        /// </summary>
        public static void KillProcess(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            WriteLog("开始关闭进程{0}", processName);
            foreach (Process p in processes)
            {
                try
                {
                    WriteLog("开始关闭进程pid={0}", p.Id);
                    p.Kill();
                    if (!p.HasExited)
                    {
                        WriteLog("再次关闭进程{0}", processName);
                        p.Kill();
                    }
                }
                catch (Exception e)
                {
                    WriteLog("关闭进程{0}异常: {1}", processName, e.Message);
                }
                finally
                {
                    p.Close();
                    // Waits three seconds after each process, so two processes add six seconds on
                    // top of StopClients' five.
                    System.Threading.Thread.Sleep(3000);
                }
            }
            WriteLog("关闭进程{0}完成", processName);
        }
        #endregion

        #region 操作文件
        /// <summary>
        /// Invoke blocks the caller until the dialog closes. If there is no Application.Current,
        /// nothing is shown.
        /// </summary>
        public static void ShowMessage(string msg, Window owner = null)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke((System.Action)delegate
                {
                    MessageWindow window = new MessageWindow();
                    window.labelMessage.Content = msg;
                    window.ShowDialog();
                });
            }
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. A missing source returns silently, but
        /// any copy error propagates to the caller.
        /// </summary>
        public static void CopyDir(string srcDir, string tgtDir)
        {
            DirectoryInfo sourceDir = new DirectoryInfo(srcDir);
            DirectoryInfo targetDir = new DirectoryInfo(tgtDir);  
            if (sourceDir.Exists==false)  
            {
                return;  
            }  
            if(targetDir.Exists==false)//目标目录不存在则创建  
            {   
                targetDir.Create();  
            }  
            //拷贝文件  
            FileInfo[] fileInfoArray= sourceDir.GetFiles();  
            for (int i = 0; i < fileInfoArray.Length; i++)
            {  
                // Paths are built with a backslash separator.
                File.Copy(fileInfoArray[i].FullName, targetDir.FullName + @"\" + fileInfoArray[i].Name, true);  
            }  
            //拷贝子目录       
            DirectoryInfo[] srcDirInfoArray = sourceDir.GetDirectories();  
            for (int j = 0; j < srcDirInfoArray.Length; j++)
            {  
                //递归调用复制子目录  
                CopyDir(srcDirInfoArray[j].FullName, targetDir.FullName + @"\" + srcDirInfoArray[j].Name);  
            }  
        }


        /// <summary>
        /// A failure to create the target folder returns false. Failed file copies are only logged.
        /// </summary>
        public static bool CopyDir(DirectoryInfo sourceDir, DirectoryInfo targetDir)
        {
            if (!targetDir.Exists)
            {
                try
                {
                    targetDir.Create();  
                }
                catch(Exception e)
                {
                    WriteLog("创建目录({0})异常: {1}", targetDir, e.Message);
                    return false;
                }
                
            }

            // Copy files from the current directory
            FileInfo[] files = sourceDir.GetFiles();
            foreach (var fi in files)
            {
                string newFilename = System.IO.Path.Combine(targetDir.FullName, fi.Name);
                try
                {
                    fi.CopyTo(newFilename, true);
                }
                catch (Exception e)
                {
                    WriteLog("复制文件{0}=>{1}异常: {2}", fi.FullName, newFilename, e.Message);
                }
            }

            // Copy directories from the current directory to new location recursively
            DirectoryInfo[] subDirs = sourceDir.GetDirectories();
            foreach (var subDir in subDirs)
            {
                DirectoryInfo targetSubDir = new DirectoryInfo(
                    System.IO.Path.Combine(targetDir.FullName, subDir.Name));
                // The recursive result is not checked, so only the top-level target's creation
                // decides the return value.
                CopyDir(subDir, targetSubDir);
            }
            return true;
        }
        #endregion
    }
}
