/*
 * Builds the list of attached USB printers for selection, pairing each display entry with a
 * UsbPrintDevice that keeps the device path. GetUsbPrintList enumerates device interface paths for
 * the USB print interface class and names each one in order of preference. First comes a
 * configured device whose id occurs in the path. Next comes a type name found by cross-matching
 * the Enum\USB and Enum\USBPRINT registry trees, but only when PosClientContext.IsChineseFood is
 * set. Last comes a numbered fallback label. GetUSBPrintRegistryDic supplies the USBPRINT side of
 * that match, and PathProcess trims the stored path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.Domain.Services.Implementations
{
    public class USBPrintServices : IUSBPrintServices
    {
        public List<KeyValueItem> GetUsbPrintList(out List<UsbPrintDevice> usbPrintDevices)
        {
            // The out list is created first, so callers get an empty, non-null list even when
            // enumeration fails or finds nothing.
            usbPrintDevices = new List<UsbPrintDevice>();
            var printList = new List<KeyValueItem>();
            // The placeholder entry (key and value 无) is always first, so printList always holds
            // one more item than usbPrintDevices.
            printList.Add(new KeyValueItem { key = "无", value = "无" });
            try
            {
                string[] devicePath = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
                if (devicePath == null || devicePath.Length == 0)
                {
                    // If no interfaces are found, only the placeholder is returned.
                    return printList;
                }

                var repository = ObjectsContainer.GetObject<IUsbPrintDevicesConfigRepository>(false);
                var usbPrintDevicesConfigs = repository.GetUsbPrintDevicesConfigs();

                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB");
                int nameIndex = 1; //用于区分设备名称如果与配置表中相同（回退方法是USB打印机加编号区分）
                int nameIndex2 = 1; //typeLab的值为UnknownPrinter

                var usbPrintIdPrefixDic = GetUSBPrintRegistryDic();
                foreach (var path in devicePath)
                {
                    // This is a case-insensitive substring match, and the first configuration
                    // whose device id appears anywhere in the path wins.
                    var usbPrintDevicesConfig = usbPrintDevicesConfigs?.FirstOrDefault(T => path.IndexOf(T.GetDeviceId(), StringComparison.CurrentCultureIgnoreCase) >= 0);
                    if (usbPrintDevicesConfig != null)
                    {
                        printList.Add(new KeyValueItem { value = usbPrintDevicesConfig.DeviceNumber, key = usbPrintDevicesConfig.GetDeviceId() });
                        usbPrintDevices.Add(new UsbPrintDevice { FullPath = PathProcess(path), DeviceName = usbPrintDevicesConfig.DeviceNumber, DeviceId = usbPrintDevicesConfig.GetDeviceId() });
                    }
                    else
                    {
                        string typeLab = "";
                        string idType = "";

                        if (subKey != null && PosClientContext.IsChineseFood)
                        {
                            // Looks for the Enum\USB hardware-id subkey whose name occurs in this
                            // path. idType keeps that name even if no type label is found later.
                            foreach (string item in subKey.GetSubKeyNames())
                            {
                                //通过设备路径ID 匹配到usb ID，从而获取usb设备的配置类型name，接下来在注册表下对应的ID ParentIdPrefix匹配USB打印机配置，
                                if (path.IndexOf(item, StringComparison.CurrentCultureIgnoreCase) < 0)
                                    continue;

                                idType = item;

                                RegistryKey eachSubKey = subKey.OpenSubKey(item);
                                if (eachSubKey == null) break;

                                foreach (var eachTypeName in eachSubKey.GetSubKeyNames())
                                {
                                    // ParentIdPrefix links this USB instance to its child instance
                                    // names under USBPRINT, which the dictionary lookup below
                                    // searches.
                                    string eachPidPrefix = eachSubKey.OpenSubKey(eachTypeName)?.GetValue("ParentIdPrefix")?.ToString();
                                    if (string.IsNullOrEmpty(eachPidPrefix))
                                    {
                                        continue;
                                    }

                                    //如果匹配到了,首先根据这个值去USBPRINT匹配对应path，如果path找到了,键就是类型名
                                    foreach (var pidPrefix in usbPrintIdPrefixDic.Keys)
                                    {
                                        var containStr = usbPrintIdPrefixDic[pidPrefix]
                                            .FirstOrDefault(T => T.IndexOf(eachPidPrefix, StringComparison.CurrentCultureIgnoreCase) >= 0); //打印机ID，前两段可以作为条件匹配
                                        // Every type whose instance list contains the prefix
                                        // overwrites typeLab, so when several match, the last one
                                        // enumerated wins.
                                        if (containStr != null)
                                            typeLab = pidPrefix;
                                    }
                                }

                                // Only the first Enum\USB key contained in the path is examined.
                                break;
                            }
                        }

                        if (string.IsNullOrEmpty(typeLab))
                        {
                            // The counter advances only for devices that reach this branch, so two
                            // such printers become "USB打印机 1" and "USB打印机 2". idType becomes the
                            // first '#'-segment containing "pid", or null if there is none.
                            typeLab = $"USB打印机 {nameIndex++}";
                            string[] arrayPath = path.Split('#');
                            idType = arrayPath.FirstOrDefault(T => T.IndexOf("pid", StringComparison.CurrentCultureIgnoreCase) >= 0);
                        }

                        // Labels equal to unknownprinter in any letter case get their own counter,
                        // so "UnknownPrinter" becomes "UnknownPrinter 1".
                        if (typeLab?.ToLower() == "unknownprinter")
                        {
                            typeLab = $"{typeLab} {nameIndex2++}"; //区分name，防止出现多个相同设备
                        }

                        string idType2 = "";
                        var pathAry = path.Split('#');
                        if (pathAry.Length >= 3)
                        {
                            idType2 = pathAry[2];
                        }

                        if (!string.IsNullOrEmpty(idType2))
                        {
                            if (!idType2.Contains("&"))
                                idType = idType + "#" + idType2;
                        }

                        // A device without a usable id is left out of both lists.
                        if (!string.IsNullOrEmpty(idType))
                        {
                            printList.Add(new KeyValueItem { value = typeLab, key = idType });
                            usbPrintDevices.Add(new UsbPrintDevice { FullPath = PathProcess(path), DeviceName = typeLab, DeviceId = idType });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the scan, and both lists keep the entries added before it.
                LoggerFactory.GetLogger().ErrorAsync("获取usb打印机列表失败！", ex);
            }

            return printList;
        }

        /// <summary>
        /// 解析路径
        /// </summary>
        /// <param name="path">目标路径</param>
        /// <returns></returns>
        private string PathProcess(string path)
        {
            string devicePath = string.Empty;
            // A null or empty input yields an empty string.
            if (string.IsNullOrEmpty(path)) return devicePath;

            // Only this exact lowercase suffix is removed, because String.Replace is
            // case-sensitive and leaves other casings in the path.
            devicePath = path.Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", "");

            return devicePath;
        }

        /// <summary>
        /// 获取USBPRINT打印机注册表信息字典
        /// </summary>
        /// <returns>字典</returns>
        private Dictionary<string, List<string>> GetUSBPrintRegistryDic()
        {
            // The keys are USBPRINT type subkey names, and each value is the list of instance
            // subkey names under that type.
            var dic = new Dictionary<string, List<string>>();

            try
            {
                //通过注册表获取USBPRINT打印机注册表信息，获取对应类型，和路径ID
                var usbPrintKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USBPRINT");
                if (usbPrintKey == null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("usb打印设备注册表信息为空！");
                    // Without the USBPRINT tree no type label can match, so GetUsbPrintList falls
                    // back to numbered names.
                    return dic;
                }

                string[] usbPrinterTypes = usbPrintKey.GetSubKeyNames(); //获取下一级包含键名称
                if (usbPrinterTypes == null || usbPrinterTypes.Length == 0) return dic;

                foreach (string item in usbPrinterTypes)
                {
                    RegistryKey idDetailKey = usbPrintKey.OpenSubKey(item);
                    if (idDetailKey == null) continue;

                    string[] keys = idDetailKey.GetSubKeyNames();
                    // Types without instance subkeys are skipped, so every stored list is
                    // non-empty.
                    if (keys == null || keys.Length == 0) continue;

                    var idList = new List<string>();
                    foreach (var key in keys)
                    {
                        idList.Add(key);
                    }

                    if (idList.Count > 0)
                        dic.Add(item, idList);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取usb打印机注册表信息失败！", ex);
            }

            // After a failure, the types read so far are still returned.
            return dic;
        }
    }
}
