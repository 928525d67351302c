namespace FenlaTra.Net
{
    /// <summary>
    /// What happened to a server connection.
    /// </summary>
    public enum ConnectionOperate
    {
        Connected,
        Closed
    }
}
