namespace FenlaTra.Net
{
    /// <summary>
    /// Receives the log output of the network layer (NetUtils.Logger).
    /// </summary>
    public interface INetLogger
    {
        void LogError(string title, System.Exception error);

        void LogInfo(string message);
    }
}
