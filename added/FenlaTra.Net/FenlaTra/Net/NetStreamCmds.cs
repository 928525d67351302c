namespace FenlaTra.Net
{
    /// <summary>
    /// Header commands of the replies a server connection sends; they share the values of the
    /// NetHeader commands the client reads.
    /// </summary>
    internal static class NetStreamCmds
    {
        public const short Data = NetHeader.RES_Success;
        public const short Error = NetHeader.RES_Fails;
        public const short Heartbeat = NetHeader.RES_IntervalResponse;
        public const short Message = NetHeader.RES_Message;
    }
}
