/*
 * Defines an exception that carries a message and the inner exception that caused it.
 */
using System;

namespace PeltaLin.Comm.Hosting
{
    public class HostClientInitException : Exception
    {
        public HostClientInitException(string message, Exception innerException) : base(message, innerException) { }
    }
}
