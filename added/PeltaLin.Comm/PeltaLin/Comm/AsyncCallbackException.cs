using System;

namespace PeltaLin.Comm
{
    /// <summary>
    /// Raised when the end of an asynchronous call is asked for before it completed, or when the
    /// call itself failed; the failure is the inner exception.
    /// </summary>
    public class AsyncCallbackException : Exception
    {
        public AsyncCallbackException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
