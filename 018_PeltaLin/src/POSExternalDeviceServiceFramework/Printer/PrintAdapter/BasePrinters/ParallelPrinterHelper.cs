/*
 * Finds the machine's parallel ports through WMI and writes raw bytes to them through Win32
 * CreateFile. The port list is built on first access, testing each port by opening it for writing,
 * and is then cached for the process, so ports that change later are not seen. WriteData writes
 * only to a port that was usable at that scan, and opens it again for each write.
 */
using Microsoft.Win32.SafeHandles;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class ParallelPrinterHelper
    {
        private static Dictionary<string, bool> systemDeviceList;
        public static Dictionary<string, bool> SystemDeviceList
        {
            get
            {
                // Two threads may both build a list on first use. CompareExchange keeps whichever
                // is stored first, so every caller ends up with the same dictionary.
                if (systemDeviceList == null)
                {
                    // Names compare case-insensitively, so ContainsDevice and IsDeviceUsable
                    // ignore case.
                    Dictionary<string, bool> devices = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                    ManagementObjectSearcher comSearcher = new ManagementObjectSearcher(
                        new SelectQuery("Win32_ParallelPort"));
                    var comPorts = comSearcher.Get();
                    if (comPorts != null)
                    {
                        foreach (var port in comPorts)
                        {
                            string key = ((ManagementObject)port).Properties["Name"].Value.ToString();
                            devices.Add(key, CheckUsable(key));
                        }
                    }
                    System.Threading.Interlocked.CompareExchange<Dictionary<string, bool>>(ref systemDeviceList, devices, null);

                }
                return systemDeviceList;
            }
        }

        /// <summary>
        /// 获取所有可用的设备列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUsableDeviceList()
        {
            List<string> results = new List<string>();
            foreach (var item in SystemDeviceList)
            {
                if (item.Value)
                {
                    results.Add(item.Key);
                }
            }
            return results;
        }

        [DllImportAttribute("kernel32.dll", EntryPoint = "CreateFile")]
       private static extern SafeFileHandle CreateFile(
           string filename,
           [MarshalAs(UnmanagedType.U4)] System.IO.FileAccess fileaccess,
           [MarshalAs(UnmanagedType.U4)] System.IO.FileShare fileshare,
           int securityattributes,
           [MarshalAs(UnmanagedType.U4)] System.IO.FileMode creationdisposition,
           int flags,
           IntPtr template);

        /// <summary>
        /// A port counts as usable if it can be opened for writing at scan time, and the handle is
        /// closed right away. Any exception is logged and counts as unusable.
        /// </summary>
        private static bool CheckUsable(string deviceId)
        {
            try
            {
                using (var h = CreateFile(deviceId,
                  System.IO.FileAccess.Write,
                  System.IO.FileShare.Write,
                  0,
                  System.IO.FileMode.Create,
                  0,
                  IntPtr.Zero))
                {
                    return !h.IsInvalid;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("并口设备（{0}）检查可用性失败：{1}", deviceId, ex.Message), ex);
                return false;
            }
        }


        public static bool ContainsDevice(string deviceId)
        {
            return SystemDeviceList.ContainsKey(deviceId);
        }

        /// <summary>
        /// False both for unknown names and for ports that failed the open test.
        /// </summary>
        public static bool IsDeviceUsable(string deviceId)
        {
            bool result;
            return SystemDeviceList.TryGetValue(deviceId, out result)
                && result;
        }

        /// <summary>
        /// Returns false without writing when the port was unusable at scan time or can't be opened
        /// now. data must not be null, since its length is read.
        /// </summary>
        public static bool WriteData(string deviceId, byte[] data)
        {
            if (IsDeviceUsable(deviceId))
            {
                using (var h = CreateFile(deviceId,
                 System.IO.FileAccess.Write,
                 System.IO.FileShare.Write,
                 0,
                 System.IO.FileMode.Create,
                 0,
                 IntPtr.Zero))
                {
                    if (!h.IsInvalid)
                    {
                        using (var fs = new System.IO.FileStream(h, System.IO.FileAccess.Write))
                        {
                            fs.Write(data, 0, data.Length);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
