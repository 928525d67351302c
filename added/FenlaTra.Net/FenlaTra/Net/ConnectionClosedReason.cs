namespace FenlaTra.Net
{
    /// <summary>
    /// Why a server connection was closed; None while it is open.
    /// </summary>
    public enum ConnectionClosedReason
    {
        None,
        AccessTimeout,
        ClientClosed,
        ServerStopped
    }
}
