/*
 * Declares a lookup of USB print drivers as key-value items, with matching device details returned
 * through an out list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IUSBPrintServices
    {
        /// <summary>
        /// 获取驱动列表
        /// </summary>
        /// <returns></returns>
        List<KeyValueItem> GetUsbPrintList(out List<UsbPrintDevice> usbPrintDevices);
    }
}
