/*
 * Finds the machine's parallel ports through WMI's Win32_ParallelPort class and writes raw bytes
 * to them through a Win32 file handle. The port list, together with whether each port could be
 * opened for writing, is gathered on first access and cached for the life of the process. The
 * lookup and write methods all read that cache, so a port that appears or becomes free later is
 * not seen as usable. Each write opens a fresh handle.
 */
using Microsoft.Win32.SafeHandles;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// 并口打印机操作类。
    /// </summary>
    public class ParallelPrinterHelper
    {
        /// <summary>
        /// P/Invoke to CreateFile. The SafeFileHandle return type means disposing it closes the
        /// handle, and the enums are marshalled as 32-bit unsigned values.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        static extern SafeFileHandle CreateFile(
            string filename,
            [MarshalAs(UnmanagedType.U4)] FileAccess fileaccess,
            [MarshalAs(UnmanagedType.U4)] FileShare fileshare,
            int securityattributes,
            [MarshalAs(UnmanagedType.U4)] FileMode creationdisposition,
            int flags,
            IntPtr template
        );

        static Dictionary<string, bool> systemDeviceList = null;
        /// <summary>
        /// 获取系统并口列表的字典。结果字典的key为设备名，value为是否可用。
        /// </summary>
        public static Dictionary<string, bool> SystemDeviceList
        {
            get
            {
                // Two threads may both build a list on first access. CompareExchange stores only
                // the first one and drops the other, so all callers end up reading the same
                // dictionary.
                if (systemDeviceList == null)
                {
                    // Keys compare case-insensitively, so "lpt1" and "LPT1" find the same port.
                    var newDic = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                    SelectQuery query = new SelectQuery("Win32_ParallelPort");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                    var devices = searcher.Get();
                    if (devices != null)
                    {
                        foreach (ManagementObject device in devices)
                        {
                            var name = device.Properties["Name"].Value.ToString();
                            // Usability is probed only here, once per port, by opening it.
                            newDic.Add(name, CheckUsable(name));
                        }
                    }

                    Interlocked.CompareExchange(ref systemDeviceList, newDic, null);
                }

                return systemDeviceList;
            }
        }

        /// <summary>
        /// 获取系统所有可用的并口设备
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUsableDeviceList()
        {
            List<string> usableDeviceList = new List<string>();
            foreach (var kv in SystemDeviceList)
            {
                if (kv.Value)
                    usableDeviceList.Add(kv.Key);
            }

            return usableDeviceList;
        }

        /// <summary>
        /// 检查并口设备是否可写。
        /// </summary>
        /// <param name="deviceId">并口设备名</param>
        /// <returns></returns>
        private static bool CheckUsable(string deviceId)
        {
            try
            {
                // Opening with write access is the whole test: an invalid handle means the port
                // cannot be written. The handle is closed right away.
                using (var handle = CreateFile(deviceId, FileAccess.Write, FileShare.Write, 0, FileMode.Create, 0, IntPtr.Zero))
                {
                    return !handle.IsInvalid;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("并口设备（{0}）检查可用性失败：{1}", deviceId, ex.Message), ex);
            }
            return false;
        }

        /// <summary>
        /// 获取是否包含指定的并口设备。
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static bool ContainsDevice(string deviceId)
        {
            return SystemDeviceList.ContainsKey(deviceId);
        }

        /// <summary>
        /// 获取指定端口是否可用。
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static bool IsDeviceUsable(string deviceId)
        {
            bool usable;
            // Unknown ports and ports that failed the probe both give false.
            return SystemDeviceList.TryGetValue(deviceId, out usable) && usable;
        }

        /// <summary>
        /// 通过并口写入数据。
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool WriteData(string deviceId, byte[] data)
        {
            // A port that failed the probe when the cache was built is never written to, even if
            // it has since become free.
            if (IsDeviceUsable(deviceId))
            {
                using (var handle = CreateFile(deviceId, FileAccess.Write, FileShare.Write, 0, FileMode.Create, 0, IntPtr.Zero))
                {
                    // If the port was usable at probe time but cannot be opened now, the method
                    // returns false without writing.
                    if (!handle.IsInvalid)
                    {
                        using (var fs = new FileStream(handle, FileAccess.Write))
                        {
                            // The whole array is written and the stream disposed before true is
                            // returned; write errors surface as exceptions.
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
