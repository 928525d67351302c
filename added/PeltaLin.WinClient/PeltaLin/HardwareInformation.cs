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
            return Rows("SELECT ProcessorId, NumberOfCores FROM Win32_Processor").Select(item => new CpuInformation
            {
                ProcessorID = item["ProcessorId"]?.ToString()?.Trim(),
                NumberOfCores = System.Convert.ToInt32(item["NumberOfCores"] ?? 0)
            }).ToList();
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
            return Rows(wql).Select(item => item[property]?.ToString()?.Trim()).Where(value => !string.IsNullOrEmpty(value)).ToList();
        }

        /// <summary>
        /// The rows WMI answers; none where there is no WMI (Mono's System.Management implements no query).
        /// </summary>
        private static List<ManagementBaseObject> Rows(string wql)
        {
            using (var searcher = new ManagementObjectSearcher(wql))
            {
                try
                {
                    return searcher.Get().Cast<ManagementBaseObject>().ToList();
                }
                catch (System.NotImplementedException)
                {
                    return new List<ManagementBaseObject>();
                }
            }
        }
    }
}
