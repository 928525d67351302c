/*
 * Describes a configured USB printer or cash drawer by vendor, product and interface ids, serial
 * number and type, and builds a device id string from these on the first request.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class UsbPrintDevicesConfig
    {
        private string deviceId;

        /// <summary>
        /// 厂商ID
        /// </summary>
        public string Vid { get; set; }
        /// <summary>
        /// 产品ID
        /// </summary>
        public string Pid { get; set; }
        /// <summary>
        /// 接口信息
        /// </summary>
        public string MI { get; set; }

        /// <summary>
        /// 产品描述
        /// </summary>
        public string DeviceProductId { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string DeviceSerialNumber { get; set; }
        /// <summary>
        /// 打印机型号
        /// </summary>
        public string Firm { get; set; }

        /// <summary>
        /// 打印机编号
        /// </summary>
        public string DeviceNumber { get; set; }
        /// <summary>
        /// 设备类型 0打印机 1钱箱
        /// </summary>
        public int DeviceType { get; set; }

        public DateTime CreateDatetime { get; set; }
        public DateTime UpdateDatetime { get; set; }

        /// <summary>
        /// Caches the result after the first call, so later changes to Vid, Pid, MI or
        /// DeviceSerialNumber are not reflected. For example, Vid 1234, Pid 5678, MI 00 and serial
        /// ABC give VID_1234&amp;PID_5678&amp;MI_00\ABC. With no MI and no serial, the result is
        /// just VID_1234&amp;PID_5678.
        /// </summary>
        public string GetDeviceId()
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                if(!string.IsNullOrEmpty(MI))
                {
                    deviceId = string.Format("VID_{0}&PID_{1}&MI_{2}", Vid, Pid,MI);
                }
                else
                {
                    deviceId = string.Format("VID_{0}&PID_{1}", Vid, Pid);
                }

                if(!string.IsNullOrEmpty(DeviceSerialNumber))
                {
                    deviceId = string.Format("{0}\\{1}",deviceId, DeviceSerialNumber);
                }
            }
            return deviceId;
        }
    }
}
