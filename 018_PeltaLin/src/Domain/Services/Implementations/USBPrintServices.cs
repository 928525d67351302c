/*
 * Lists the USB printers that SetupAPINativeMethods.GetDevicePath reports for the USB print
 * interface class, giving each a display name and an id built from its device path.
 * GetUsbPrintList splits each path on '#', takes the segment containing "pid" as the id, and
 * appends the third segment when it holds no '&'. It returns a picker list headed by a
 * placeholder, and through its out parameter the matching device records with paths cleaned by
 * PathProcess.
 */
using Microsoft.Win32;
using PeltaLin.Comm;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class USBPrintServices: IUSBPrintServices
    {
        public List<KeyValueItem> GetUsbPrintList(out List<UsbPrintDevice> usbPrintDevices)
        {
            // The out list is created before anything can fail, so callers always receive a list,
            // possibly empty.
            usbPrintDevices = new List<UsbPrintDevice>();
            List<KeyValueItem> devices = new List<KeyValueItem>();
            // Placeholder first entry, so devices holds one more item than usbPrintDevices and
            // item i of usbPrintDevices matches item i+1 of devices.
            devices.Add(new KeyValueItem() { key = "无", value = "无" });
            try
            {
                string[] devicePathArray = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
                if (devicePathArray == null || devicePathArray.Length == 0)
                {
                    // With no interface paths, only the placeholder is returned.
                    return devices;
                }
                RegistryKey regusb = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB");
                int normalPrint = 1;
                int unknownPrint = 1;

                //USBPRINT
                Dictionary<string, List<string>> dicUSBPrintRegistry = GetUSBPrintRegistryDic();
                foreach (string devicePath in devicePathArray)
                {
                    string deviceName = "";
                    //打印设备唯一标识(vid&pid)
                    string deviceId = "";
                    if (string.IsNullOrEmpty(deviceName))
                    {
                        // deviceName starts empty, so every path is named here; the counter
                        // advances before the id check, so a path that is later skipped still uses
                        // up a number.
                        deviceName = "USB打印机 " + normalPrint++;
                        deviceId = devicePath.Split('#').FirstOrDefault(T => T.IndexOf("pid", StringComparison.CurrentCultureIgnoreCase) >= 0);
                    }

                    if (deviceName?.ToLower() == "unknownprinter")
                    {
                        deviceName = deviceName + " " + unknownPrint++;
                    }

                    var tempDeviceList = devicePath.Split('#');
                    if (tempDeviceList.Length >= 3)
                    {
                        //序列号
                        var serialNumber = tempDeviceList[2];
                        if (!string.IsNullOrEmpty(serialNumber))
                        {
                            // A third segment containing '&', such as 6&1a2b&0&1, is not appended;
                            // in the example above the id becomes vid_1234&pid_5678#ABC123.
                            if(!serialNumber.Contains('&'))
                            {
                                deviceId = deviceId + "#" + serialNumber;
                            }
                            
                        }
                    }

                    // Paths with no pid segment are left out of both lists.
                    if (!string.IsNullOrEmpty(deviceId))
                    {
                        devices.Add(new KeyValueItem() { value = deviceName, key = deviceId });
                        usbPrintDevices.Add(new UsbPrintDevice() { FullPath = PathProcess(devicePath), DeviceName = deviceName, DeviceId = deviceId });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the entries gathered so far are returned.
                LoggerFactory.GetLogger().ErrorAsync("获取usb打印机列表失败！", ex);
            }
            return devices;
        }
        //读取设备路径
        private string PathProcess(string path)
        {
            // Strips the '#'-prefixed GUID suffix with a case-sensitive replace, so a path that
            // spells it in another case keeps it; null or empty input gives an empty string.
            string DevicePath = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return DevicePath;
            }
            //去除后缀{28d78fad-5a12-11d1-ae5b-0000f803a8c2}
            DevicePath = path.Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", "");
            return DevicePath;
        }

        /// <summary>
        /// 获取USBPrint注册表信息
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<string>> GetUSBPrintRegistryDic()
        {
            // Maps each subkey under USBPRINT to the names of its own subkeys; device keys that
            // cannot be opened or have no subkeys are left out.
            Dictionary<string, List<string>> dicResult = new Dictionary<string, List<string>>();
            try
            {
                RegistryKey usbPrintRegistryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USBPRINT");
                if (usbPrintRegistryKey == null)
                {
                    // A missing USBPRINT key is logged and yields an empty dictionary.
                    LoggerFactory.GetLogger().ErrorAsync("usb打印设备注册表信息为空！");
                    return dicResult;
                }
                string[] printDeviceIDArray = usbPrintRegistryKey.GetSubKeyNames();
                if (printDeviceIDArray != null && printDeviceIDArray.Length > 0)
                {
                    foreach (var printDeviceID in printDeviceIDArray)
                    {
                        RegistryKey deviceIDRegistryKey = usbPrintRegistryKey.OpenSubKey(printDeviceID);
                        if (deviceIDRegistryKey != null)
                        {
                            string[] subDeviceKey = deviceIDRegistryKey.GetSubKeyNames();
                            if (subDeviceKey != null && subDeviceKey.Length > 0)
                            {
                                List<string> subDevice = new List<string>();
                                foreach (string subInfo in subDeviceKey)
                                {
                                    subDevice.Add(subInfo);
                                }

                                if (subDevice.Count > 0)
                                {
                                    dicResult.Add(printDeviceID, subDevice);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and whatever was collected before them is returned.
                LoggerFactory.GetLogger().ErrorAsync("获取usb打印机注册表信息失败！", ex);
            }
            return dicResult;
        }
    }
}
