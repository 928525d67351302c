namespace FenlaTra.Net
{
    /// <summary>
    /// Raised by NetServer when a connection is accepted or closed.
    /// </summary>
    public delegate void ConnectionChangedHandler(ConnectionOperate operate, NetServerConnection conn);
}
