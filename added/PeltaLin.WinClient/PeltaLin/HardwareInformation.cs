using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace PeltaLin
{
    /// <summary>
    /// Hardware identifiers read through WMI, used to build the device id.
    /// </summary>
    internal static class HardwareInformation
    {
        internal class CpuInformation
        {
            public string ProcessorID { get; set; }
        }

        internal class DiskInformation
        {
            public string SerialNumber { get; set; }
        }

        public static List<CpuInformation> GetCpuInformations()
        {
            return Query("SELECT ProcessorId FROM Win32_Processor", "ProcessorId")
                .Select(o => new CpuInformation { ProcessorID = o }).ToList();
        }

        public static List<DiskInformation> GetDiskInformations()
        {
            return Query("SELECT SerialNumber FROM Win32_DiskDrive", "SerialNumber")
                .Select(o => new DiskInformation { SerialNumber = o }).ToList();
        }

        /// <summary>
        /// The MAC address of the first working network card that is not a loopback one; "" when
        /// there is none.
        /// </summary>
        public static string GetMacAddress()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(o => o.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .OrderByDescending(o => o.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault();
            return nic?.GetPhysicalAddress().ToString() ?? string.Empty;
        }

        private static List<string> Query(string wql, string property)
        {
            var result = new List<string>();
            using (var searcher = new ManagementObjectSearcher(wql))
            {
                foreach (ManagementBaseObject item in searcher.Get())
                {
                    string value = item[property]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(value))
                        result.Add(value);
                }
            }
            return result;
        }
    }
}
