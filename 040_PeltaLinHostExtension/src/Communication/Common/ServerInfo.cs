namespace PeltaLin.HostExtension.Communication.Common
{
    /// <summary>
    /// 服务器信息
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// 扩展设备Id
        /// </summary>
        public string DeviceId;

        /// <summary>
        /// 服务端IP地址
        /// </summary>
        public string Address;

        /// <summary>
        /// 服务端端口
        /// </summary>
        public int Port;

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline;

        /// <summary>
        /// 是否主机，控制在线/离线
        /// </summary>
        public bool IsHost = true;

        /// <summary>
        /// 是否集群
        /// </summary>
        public bool IsCluster;

        /// <summary>
        /// 能否使用，对于自动发现的，如为主机打印，则不予使用
        /// </summary>
        public bool Usable = true;

        public string GetDeviceKey()
        {
            // A null DeviceId is returned unchanged.
            string deviceKey = DeviceId;
            // 如果DeviceId为Null。Replace抱错
            if (null != deviceKey)
            {
                // 将DeviceId中的主机名字替换掉，保留尾部6位
                deviceKey = deviceKey.Replace("HostService", "");
                if (deviceKey.Length > 6)
                {
                    // Only the last 6 characters are kept. For example, "HostServiceAB12345678"
                    // becomes "345678".
                    deviceKey = deviceKey.Substring(deviceKey.Length - 6);
                }
            }

            return deviceKey;
        }
    }
}
