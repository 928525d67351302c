namespace PeltaLin.HostExtension.Objects
{
    public partial class ExtensionClient
    {
        /// <summary>
        /// True while the client's socket to the host is connected; err says why not otherwise.
        /// </summary>
        public bool CheckConnected(out string err)
        {
            if (Client == null)
            {
                err = "连接尚未初始化！";
                return false;
            }
            if (!Client.Connected)
            {
                err = "未连接主机！";
                return false;
            }
            err = null;
            return true;
        }
    }
}
