namespace FenlaTra.Net
{
    /// <summary>
    /// Completion of an asynchronous network operation: on success result holds the outcome, on
    /// failure the Exception.
    /// </summary>
    public delegate void NetAsyncCallback(NetConnection conn, bool success, object result, object state);
}
