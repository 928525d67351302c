namespace FenlaTra.Net
{
    /// <summary>
    /// Handles a message the server pushed to a client, registered per tag in NetUtils.
    /// </summary>
    public delegate void ProcessMessageHandler(NetClientConnection conn, string tag, object message);
}
