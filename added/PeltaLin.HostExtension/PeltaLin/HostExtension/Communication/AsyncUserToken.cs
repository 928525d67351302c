namespace PeltaLin.HostExtension.Communication
{
    public partial class AsyncUserToken
    {
        /// <summary>
        /// Identifies one sign-in of a terminal (locks and login log entries of the session).
        /// </summary>
        public long SessionId = 0;

        /// <summary>
        /// 登录设备名称
        /// </summary>
        public string DeviceName = null;

        /// <summary>
        /// 登录客户端版本名
        /// </summary>
        public string ClientVersionName = null;

        /// <summary>
        /// The session is another host (the cloud host) rather than a terminal.
        /// </summary>
        public bool IsHost = false;

        /// <summary>The terminal's address ("ip:port"), empty when its socket is gone.</summary>
        public string GetRemoteEndPoint()
        {
            try
            {
                return SocketHandle?.RemoteEndPoint?.ToString() ?? string.Empty;
            }
            catch (System.ObjectDisposedException)
            {
                return string.Empty;
            }
        }
    }
}
