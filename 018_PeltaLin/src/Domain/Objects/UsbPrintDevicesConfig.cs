/*
 * Stores a USB printing device's vendor, product, interface and serial details and builds a device
 * identifier string from them.
 */
namespace PeltaLin.Domain.Objects
{
    using System;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;


    //,"Vid", "Pid", "MI", "DeviceProductId", "DeviceSerialNumber", "Firm", "DeviceNumber", "DeviceType", "CreateDatetime", "UpdateDatetime"
    public class UsbPrintDevicesConfig
    {
        /// <summary>
        /// Once filled, GetDeviceId returns it without rereading Vid, Pid, MI or
        /// DeviceSerialNumber.
        /// </summary>
        private string deviceId = null;
        public string Vid { get; set; }
        public string Pid { get; set; }
        public string MI { get; set; }
        public string DeviceProductId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string Firm { get; set; }
        public string DeviceNumber { get; set; }
        public int DeviceType { get; set; }
        public DateTime CreateDatetime { get; set; }
        public DateTime UpdateDatetime { get; set; }
        /// <summary>
        /// Built on the first call. The MI part is added only when MI is set, and a backslash plus
        /// the serial number only when DeviceSerialNumber is set. Example: Vid 0416, Pid 5011, MI
        /// 00 and serial ABC give VID_0416&amp;PID_5011&amp;MI_00\ABC, while with no MI and no
        /// serial the result is VID_0416&amp;PID_5011.
        /// </summary>
        public string GetDeviceId()
        {
            if(string.IsNullOrEmpty(deviceId))
            {
                if (!string.IsNullOrEmpty(MI))
                    deviceId = string.Format("VID_{0}&PID_{1}&MI_{2}", Vid, Pid, MI);
                else
                    deviceId = string.Format("VID_{0}&PID_{1}", Vid, Pid);
                if (!string.IsNullOrEmpty(DeviceSerialNumber))
                    deviceId = string.Format("{0}\\{1}", deviceId, DeviceSerialNumber);
            }
            return deviceId;
        }
    }
}
