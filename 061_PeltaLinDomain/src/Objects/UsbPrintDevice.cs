/*
 * Holds a USB print device's name, full path and id.
 */
namespace PeltaLin.Domain.Objects
{
    public class UsbPrintDevice
    {
        public string DeviceName { get; set; }
        public string FullPath { get; set; }
        public string DeviceId { get; set; }
    }
}
