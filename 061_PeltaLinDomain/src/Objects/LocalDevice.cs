
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A device reachable on the local network; Port and DeviceType are nullable and may be absent.
    /// </summary>
    public class LocalDevice
    {


        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 安全码
        /// </summary>
        public string SafeKey { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int? Port { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public int? DeviceType { get; set; }
    }
}
