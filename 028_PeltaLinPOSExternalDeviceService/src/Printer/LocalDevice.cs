namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 本地设备
    /// </summary>
    public class LocalDevice
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 设备安全码
        /// </summary>
        public string SafeCode { get; set; }

        /// <summary>
        /// 设备key
        /// </summary>
        public string SafeKey { get; set; }

        /// <summary>
        /// 设备ip地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 设备端口
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int? DeviceType { get; set; }
    }
}
