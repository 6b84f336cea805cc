/*
 * Reports machine and process figures as static members. WMI supplies processor and memory details
 * and the environment supplies the OS string. A per-process CPU counter, created once by Init,
 * feeds CpuLoad. Init must run before CpuLoad. If the counter can't be created or read, both paths
 * run lodctr /r through cmd.exe to rebuild the performance counter settings, and CpuLoad reports
 * 0.
 */
using System.Text;
using System.Diagnostics;
using System.Management;
using System;
using log4net;
using System.IO;

namespace VideoClient.Utils
{
    public class PCInfo
    {
        /// <summary>
        /// Rate counter of this process's processor time; it stays null unless Init creates it, and
        /// then reading CpuLoad ends in its catch path.
        /// </summary>
        private static PerformanceCounter pcCpuLoad;
        private static ILog logger = LogManager.GetLogger("TalvaVoDataAccessor");
        /// <summary>
        /// 获取CPU负载
        /// </summary>
        public static float CpuLoad
        {
            get
            {
                float cpuLoad;
                try
                {
                    // The counter sums time across all cores and can pass 100, so dividing by the
                    // logical processor count scales it to the whole machine; for example, 200 on
                    // 4 processors gives 50.
                    cpuLoad = pcCpuLoad.NextValue() / Environment.ProcessorCount;
                    
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("PCINFO初始化异常，异常信息为：{0}",ex);
                    //修正注册表计数器错误
                    RunCmd();
                    // A failed read reports 0 instead of throwing, after the repair command has
                    // run.
                    return 0;
                }
                return cpuLoad;
            }
        }

        /// <summary>
        /// 本进程内存读取，对应任务管理器的列：映像名称+内存使用
        /// </summary>
        public static float MemorySizeLoad
        {
            get
            {
                // Integer division truncates the byte count to whole megabytes before the float
                // conversion; for example, 157,286,400 bytes gives 150.
                return Process.GetCurrentProcess().PrivateMemorySize64 / 1024 / 1024;
            }
        }

        private static bool RunCmd()
        {
            string cmdCmd = "lodctr /r";  //执行什么命令
            bool applyResult = false;
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    // The trailing &exit makes cmd end once lodctr finishes, which is what lets
                    // WaitForExit return.
                    string cmd = string.Format("{0} {1}", cmdCmd, "&exit");
                    p.StandardInput.WriteLine(cmd);
                    p.StandardInput.AutoFlush = true;
                    p.WaitForExit();
                    // True means cmd ran to its end; lodctr's own outcome is not checked.
                    applyResult = true;
                }
            }
            catch (Exception ex)
            {
                applyResult = false;
                logger.ErrorFormat("PCINFO--使用命令(lodctr /r)去修正注册表失败，异常信息为：{0}", ex);
                return applyResult;
            }
            logger.InfoFormat("{0}PCINFO--使用命令(lodctr /r)去修正注册表成功。", AppConstants.SYSTEMLOG);
            return applyResult;
        }
        /// <summary>
        /// 获取CPU信息
        /// </summary>
        /// <returns></returns>
        public static string GetCpuInfo()
        {
            // WMI对象搜索器。指定到计算机上的CPU搜索
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
            // 枚举所有的属性
            foreach (ManagementObject mo in searcher.Get())
            {
                try
                {
                    // Returns from the first processor whose properties read without error; for
                    // example, a name, 3400 and 8 give "name,3400 Mhz,8 个处理器". The count is the
                    // machine's logical processors, not this socket's.
                    return mo.GetPropertyValue("Name").ToString() + "," + mo.GetPropertyValue("CurrentClockSpeed").ToString() + " Mhz," + Environment.ProcessorCount.ToString() + " 个处理器";
                }
                catch { }
            }
            // Reached when WMI returns no processors or every entry throws while being read.
            return "未知";
        }

        /// <summary>
        /// 获取操作系统信息
        /// </summary>
        /// <returns></returns>
        public static string OSInfo()
        {
            return Environment.OSVersion.ToString();
        }

        /// <summary>
        /// 获取内存信息
        /// </summary>
        /// <returns></returns>
        public static string MemoryInfo()
        {
            StringBuilder str = new StringBuilder();

            //获取总物理内存
            long capacity = 0;
            ManagementObjectCollection MOReturn;
            MOReturn = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory").Get();
            foreach (ManagementObject mo in MOReturn)
            {
                // Capacity is given in bytes per memory module, so the sum is the installed total.
                capacity += Convert.ToInt64(mo["Capacity"]);
            }

            //计算可用内存
            str.Append("总物理内存:");
            str.Append((capacity / 1024 / 1024) + "MB;");
            MOReturn = new ManagementObjectSearcher("SELECT * FROM Win32_PerfFormattedData_PerfOS_Memory").Get();

            str.Append("总可用内存:");
            long available = 0;
            foreach (ManagementObject mo in MOReturn)
            {
                available += Convert.ToInt64(mo.Properties["AvailableMBytes"].Value);
            }
            str.Append(available + "MB;");
            // The percentage is available MB over total MB; for example, 4096 free of 16384 gives
            // 25.00%.
            str.AppendFormat("{0:F2}%可用; ", ((double)available / (capacity / 1024 / 1024) * 100));

            return str.ToString();
        }

        public static void Init()
        {
            try
            {
                // Using the process name as the instance makes the counter track this process.
                pcCpuLoad = new PerformanceCounter("Process", "% Processor Time", Process.GetCurrentProcess().ProcessName);
                pcCpuLoad.MachineName = ".";
                // The first read of a rate counter has no earlier sample and gives 0, so reading
                // it here lets the next CpuLoad call return a real figure.
                pcCpuLoad.NextValue();
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("PCINFO初始化异常，异常信息为：{0}", ex);
                //修正注册表计数器错误
                RunCmd();
            }
        }
    }
}
