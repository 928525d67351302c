namespace PeltaLin.HostExtension.Communication.Common
{
    /// <summary>
    /// 服务端路由
    /// </summary>
    public class ServerRoute
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName;
        /// <summary>
        /// 设备Id
        /// </summary>
        public string DeviceId;
        /// <summary>
        /// 设备地址
        /// </summary>
        public string Address;
        /// <summary>
        /// 主机是否集群
        /// </summary>
        public bool IsCluster;
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline;
        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool IsConnected;
        /// <summary>
        /// 是否被选择
        /// </summary>
        public bool Selected;
    }
}
