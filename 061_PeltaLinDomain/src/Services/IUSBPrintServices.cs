/*
 * Declares listing USB printers as key-value items, with the device objects returned through an
 * out list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IUSBPrintServices
    {
        List<KeyValueItem> GetUsbPrintList(out List<UsbPrintDevice> usbPrintDevices);
    }
}
