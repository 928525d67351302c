namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// UDP ports of the host announcement: the terminals listen on the client port, other hosts
    /// of the store on the server port.
    /// </summary>
    public partial class ServerConstant
    {
        public const int UDP_BROADCAST_PORT_CLIENT = 9317;

        public const int UDP_BROADCAST_PORT_SERVER = 9318;
    }
}
