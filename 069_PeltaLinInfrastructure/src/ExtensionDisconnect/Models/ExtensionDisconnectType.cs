namespace PeltaLin.Infrastructure.ExtensionDisconnect.Models
{
    /// <summary>
    /// 扩展程序断开类型
    /// </summary>
    public enum ExtensionDisconnectType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,

        /// <summary>
        /// 重连
        /// </summary>
        Reconnect,

        /// <summary>
        /// 客户端关闭
        /// </summary>
        ClientShutdown
    }
}
