namespace FenlaTra.Sys
{
    /// <summary>
    /// An exception that carries an error code and data to the remote side; NetErrorResult copies
    /// both into the reply.
    /// </summary>
    public interface IRemoteError
    {
        short ErrorCode { get; }

        object ErrorData { get; }
    }
}
