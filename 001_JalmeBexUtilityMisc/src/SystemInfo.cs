/*
 * Collects facts about the local Windows host: ports in use, hardware identifiers, and system
 * values read through WMI, the registry and kernel32 calls. Most WMI getters go through
 * GetWMIValue, which enumerates every instance of a WMI class and returns the non-empty values of
 * one property. GetCpuSN and GetFixedDiskSN instead run a SelectQuery limited to a few properties.
 * The port helpers build a fresh list of used ports from the IP stack on each call. Failures
 * inside the WMI and MAC getters are swallowed and yield an empty or partial array rather than an
 * exception.
 */
namespace JalmeBex.Utility.Misc
{
    using System;
    using System.Text;
    using System.Net.NetworkInformation;
    using System.Net;
    using System.Linq;
    using System.Collections.Generic;
    using System.Management;
    using Microsoft.Win32;

    public class SystemInfo
    {
        public const Int32 DiskType_Movable = 2;
        public const Int32 DiskType_LocalDisk = 3;
        public const Int32 DiskType_CD = 5;

        public const String CPU_CategoryName = "Processor";
        public const String CPU_CounterName = "% Processor Time";
        public const String CPU_Total_InstanceName = "_Total";

        public const String RAM_CategoryName = "Memory";
        public const String RAM_Counter_AvailableRam = "Available MBytes";

        /// <summary>
        /// The caller must pass a StringBuilder whose capacity is at least count, since the native
        /// call writes up to count characters into it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetSystemDirectory")]
        public static extern void GetSystemDirectory(StringBuilder SysDir, Int32 count);

        /// <summary>
        /// The struct types passed by ref must match the native layouts for these calls to fill
        /// them correctly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetSystemInfo")]
        public static extern void GetCpuInfo(ref CPU_INFO cpuinfo);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GlobalMemoryStatus")]
        public static extern void GlobalMemoryStatus(ref MEMORY_INFO meminfo);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetSystemTime")]
        public static extern void GetSystemTime(ref SYSTEMTIME_INFO stinfo);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetWindowsDirectory")]
        public static extern void GetWindowsDirectory(StringBuilder WinDir, Int32 count);

        /// <summary>
        /// 得到指定范围内未被使用的第一个端口
        /// </summary>
        /// <param name="startPort"></param>
        /// <param name="maxPort"></param>
        /// <returns></returns>
        public static int GetFirstAvailablePort(int startPort, int maxPort)
        {
            // Takes one snapshot of used ports and tests each candidate in [startPort, maxPort),
            // upper bound excluded. With 8000 taken, (8000, 8003) returns 8001; -1 means every
            // candidate was in use.
            IEnumerable<int> ports = GetUsedPorts();
            for (int i = startPort; i < maxPort; i++)
            {
                if (!ports.Contains(i))
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// 得到系统中网络活动状态的端口
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<int> GetUsedPorts()
        {
            // Merges TCP listeners, UDP listeners and the local ports of open TCP connections
            // without telling protocols apart, so a port bound only for UDP still counts as used.
            // The list may hold duplicates.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
            IPEndPoint[] ipEndPointsudp = ipGlobalProperties.GetActiveUdpListeners();
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();
            List<int> ports = new List<int>();
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                ports.Add(endPoint.Port);
            }
            foreach (IPEndPoint endPoint in ipEndPointsudp)
            {
                ports.Add(endPoint.Port);
            }
            foreach (TcpConnectionInformation connection in tcpConnInfoArray)
            {
                ports.Add(connection.LocalEndPoint.Port);
            }
            return ports;
        }

        /// <summary>
        /// 指定的端口是否可用
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool PortIsAvailable(Int32 port)
        {
            // Each call queries the IP stack anew through GetUsedPorts.
            foreach (Int32 usePort in GetUsedPorts())
            {
                if (usePort == port)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// CPU序列号
        /// </summary>
        /// <returns></returns>
        public static String[] GetCpuId()
        {
            return GetWMIValue("Win32_Processor", "ProcessorId");
        }

        /// <summary>
        /// 磁盘序列号
        /// </summary>
        /// <returns></returns>
        public static String[] GetHardDriverId()
        {
            //用我们需要的驱动器序列号
            return GetWMIValue("Win32_DiskDrive", "SerialNumber");
        }


        /// <summary>
        /// 获取登录用户名和计算机名
        /// </summary>
        /// <returns></returns>
        public static String GetUserName()
        {
            // "Domain\\Username, Domain", or "Domain\\Username, Workgroup".
            String[] retVal = GetWMIValue("Win32_ComputerSystem", "UserName");
            // Takes only the first instance's value and falls back to "unknown" when WMI returns
            // none, including when GetWMIValue hit an error.
            return retVal.Length > 0 ? retVal[0] : "unknown"; ;
        }

        /// <summary>
        /// 获取计算机类型
        /// </summary>
        /// <returns></returns>
        public String GetSystemType()
        {
            // Unlike the other getters, this is an instance method, so it needs a SystemInfo
            // object.
            String[] retVal = GetWMIValue("Win32_ComputerSystem", "SystemType");
            return retVal.Length > 0 ? retVal[0] : "unknown";
        }

        /// <summary>
        /// 获取物理内存
        /// </summary>
        /// <returns></returns>
        public static String GetTotalPhysicalMemory()
        {
            // The value comes back as WMI's string form of the byte count, not as a number.
            String[] retVal = GetWMIValue("Win32_ComputerSystem", "TotalPhysicalMemory");
            return retVal.Length > 0 ? retVal[0] : "unknown";
        }

        public static String[] GetWMIValue(String managementPath, String property)
        {
            // Any exception, such as an unknown class name or a WMI failure, is caught and turns
            // into an empty array.
            try
            {
                List<String> list = new List<String>();

                ManagementClass ManagementClassCPU = new ManagementClass(managementPath);
                ManagementObjectCollection ManagementObjectCollectionCPU = ManagementClassCPU.GetInstances();
                foreach (ManagementObject ManagementObjectItem in ManagementObjectCollectionCPU)
                {
                    // Null properties and empty strings are skipped, so the array can be shorter
                    // than the instance count.
                    if (ManagementObjectItem[property] != null)
                    {
                        String val = ManagementObjectItem[property].ToString();
                        if (!String.IsNullOrEmpty(val))
                        {
                            list.Add(val);
                        }
                    }
                }
                ManagementObjectCollectionCPU.Dispose();
                ManagementClassCPU.Dispose();
                return list.ToArray();
            }
            catch
            {
                return new String[0];
            }
        }

        /// <summary>
        /// CPU序列号
        /// </summary>
        /// <returns></returns>
        public static String[] GetCpuSN()//CPU序列号
        {
            List<String> list = new List<String>();

            try
            {
                using (ManagementObjectSearcher CpuInfo = new ManagementObjectSearcher())
                {
                    // Requests only ProcessorId with an empty condition, so every processor is
                    // returned.
                    CpuInfo.Query = new SelectQuery("Win32_Processor", "", new String[] { "ProcessorId" });
                    using (ManagementObjectCollection objReturn = CpuInfo.Get())
                    {
                        foreach (ManagementObject info in objReturn)
                        {
                            // A null ProcessorId makes ToString throw; the outer catch then ends
                            // the scan, and the values gathered so far are returned.
                            String val = info["ProcessorId"].ToString();
                            if (!String.IsNullOrEmpty(val))
                            {
                                list.Add(val);
                            }
                        }
                    }
                }
            }
            catch { }

            return list.ToArray();
        }

        /// <summary>
        /// 磁盘序列号
        /// </summary>
        /// <returns></returns>
        public static String[] GetFixedDiskSN()//磁盘序列号
        {
            List<String> list = new List<String>();
            try
            {
                using (ManagementObjectSearcher hardDiks = new ManagementObjectSearcher())
                {
                    hardDiks.Query = new SelectQuery("Win32_DiskDrive", "", new String[] { "PNPDeviceID", "Signature", "MediaType" });
                    using (ManagementObjectCollection objReturn = hardDiks.Get())
                    {
                        foreach (ManagementObject info in objReturn)
                        {
                            String mediaType = info["MediaType"].ToString();
                            // Keeps only drives whose MediaType starts with "Fix" in any case, and
                            // returns their Signature property rather than a serial number. A null
                            // MediaType or Signature ends the scan through the catch.
                            if (mediaType.StartsWith("Fix", StringComparison.InvariantCultureIgnoreCase))
                            {
                                String val = info["Signature"].ToString();
                                list.Add(val);
                            }
                        }
                    }
                }
            }
            catch { }
            return list.ToArray();
        }

        /// <summary>
        /// MAC进行对物理网卡进行分析(对硬件上网卡进行分析)
        /// </summary>
        public static String[] GetMacAddress()//MAC进行对物理网卡进行分析(对硬件上网卡进行分析)
        {
            List<String> list = new List<String>();
            try
            {
                NetworkInterface[] fNetworkInterface = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in fNetworkInterface)
                {
                    // Each adapter's Connection key is looked up by the adapter's Id; adapters
                    // without that key are skipped.
                    String regPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
                    RegistryKey fkey = Registry.LocalMachine.OpenSubKey(regPath, false);
                    if (fkey != null)
                    {
                        String fPnpInstanceID = fkey.GetValue("PnpInstanceID", "").ToString();//获取网卡PCI卡信息
                        // Only adapters whose PnpInstanceID starts with "PCI" are kept. The ""
                        // default makes a missing value fail this test instead of throwing.
                        if (fPnpInstanceID.StartsWith("PCI", StringComparison.InvariantCultureIgnoreCase))
                        {
                            Int32 fMediaSubType = Convert.ToInt32(fkey.GetValue("MediaSubType"));

                            // PhysicalAddress.ToString gives the hex digits with no separators.
                            String fMacAddress = adapter.GetPhysicalAddress().ToString();

                            if (!String.IsNullOrEmpty(fMacAddress))
                                list.Add(fMacAddress);
                        }
                        // The key is closed for every adapter that had one, whether or not it
                        // passed the PCI test.
                        fkey.Close();
                    }
                }
            }
            catch { }
            return list.ToArray();
        }

        /// <summary>
        /// MAC
        /// </summary>
        /// <returns></returns>
        public static String[] GetMacAddress1()//MAC
        {
            List<String> list = new List<String>();

            try
            {
                // Lists every Win32_NetworkAdapter with a non-empty MacAddress, with no PCI
                // filter, so it can return more entries than GetMacAddress.
                ManagementClass ManagementClassCPU = new ManagementClass("Win32_NetworkAdapter");
                ManagementObjectCollection ManagementObjectCollectionCPU = ManagementClassCPU.GetInstances();
                foreach (ManagementObject ManagementObjectItem in ManagementObjectCollectionCPU)
                {
                    Object macAddress = ManagementObjectItem["MacAddress"];
                    if (macAddress != null && !String.IsNullOrEmpty(macAddress.ToString()))
                    {
                        list.Add(macAddress.ToString());
                    }
                }

                ManagementObjectCollectionCPU.Dispose();
                ManagementClassCPU.Dispose();
            }
            catch { }

            return list.ToArray();
        }
    }
}
