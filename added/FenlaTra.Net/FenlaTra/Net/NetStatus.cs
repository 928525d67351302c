namespace FenlaTra.Net
{
    /// <summary>
    /// Client names for the NetConnection status bits. Reconnecting is the Disconnect bit (the
    /// link dropped and waits to be rebuilt); Reconnect marks a reconnect in progress.
    /// </summary>
    internal static class NetStatus
    {
        public const int NoStatus = 0;
        public const int Connecting = NetConnection.STS_Connecting;
        public const int Started = NetConnection.STS_Connected;
        public const int Reconnecting = NetConnection.STS_Disconnect;
        public const int Closed = NetConnection.STS_Closed;
        public const int Reconnect = NetConnection.STS_Reconnecting;
    }
}
