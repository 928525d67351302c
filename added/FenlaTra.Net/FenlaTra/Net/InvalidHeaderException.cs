using System;

namespace FenlaTra.Net
{
    /// <summary>
    /// A received header could not be decoded, so the stream is out of step with the framing.
    /// </summary>
    public class InvalidHeaderException : Exception
    {
        public InvalidHeaderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
