/*
 * User-facing messages explaining a failed host connection: one for when no host address was
 * found, one for when an address is known.
 */
namespace PeltaLin.HostExtension.Communication.Extension
{
    public class ConnectConstant
    {
        /// <summary>
        /// 连接Server失败原因-未能获取到IP时
        /// </summary>
        public const string NotAddr_CheckInstall = "未能获取到主机地址，请检查是否已安装主机";

        /// <summary>
        /// 连接Server失败原因-已找到IP时
        /// </summary>
        public const string TryConn_CheckRun = "正在尝试连接主机，并请检查主机运行情况";
    }
}
