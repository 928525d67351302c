using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace PeltaLin
{
    /// <summary>
    /// Hardware identifiers read through WMI, used to build the device id.
    /// </summary>
    public static class HardwareInformation
    {
        public class CpuInformation
        {
            public string ProcessorID { get; set; }

            public int NumberOfCores { get; set; }
        }

        public class DiskInformation
        {
            public string SerialNumber { get; set; }
        }

        /// <summary>
        /// Win32_OperatingSystem's visible memory, in kilobytes as WMI gives it.
        /// </summary>
        public class OperatingSystemInformation
        {
            public ulong TotalVisibleMemorySize { get; set; }

            public ulong GetTotalVisibleMenorySizeMB()
            {
                return TotalVisibleMemorySize / 1024;
            }
        }

        public static List<CpuInformation> GetCpuInformations()
        {
            var result = new List<CpuInformation>();
            using (var searcher = new ManagementObjectSearcher("SELECT ProcessorId, NumberOfCores FROM Win32_Processor"))
            {
                foreach (ManagementBaseObject item in searcher.Get())
                {
                    result.Add(new CpuInformation
                    {
                        ProcessorID = item["ProcessorId"]?.ToString()?.Trim(),
                        NumberOfCores = System.Convert.ToInt32(item["NumberOfCores"] ?? 0)
                    });
                }
            }
            return result;
        }

        public static OperatingSystemInformation GetOperatingSystemInformation()
        {
            var value = Query("SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem", "TotalVisibleMemorySize").FirstOrDefault();
            return new OperatingSystemInformation { TotalVisibleMemorySize = value == null ? 0UL : ulong.Parse(value) };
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
