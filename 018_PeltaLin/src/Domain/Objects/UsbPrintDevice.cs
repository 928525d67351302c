/*
 * Holds a USB printer's display name, full device path and device identifier as plain strings.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;

    public class UsbPrintDevice
    {
        public string DeviceName { get; set; }
        public string FullPath { get; set; }
        public string DeviceId { get; set; }
    }
}
