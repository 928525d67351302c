using System;
using FenlaTra.Sys;

namespace FenlaTra.Net
{
    /// <summary>
    /// The failure a server reported for a call: its code, message and data, with the server's
    /// stack trace added to the error trace.
    /// </summary>
    public class RemoteErrorException : Exception, IRemoteError, IExceptionLogger
    {
        private readonly short errorCode;
        private readonly object errorData;
        private readonly string remoteStackTrace;

        internal RemoteErrorException(NetErrorResult result)
            : base(result.Message)
        {
            errorCode = result.Code;
            errorData = result.Data;
            remoteStackTrace = result.Stacktrace;
        }

        public short ErrorCode { get { return errorCode; } }

        public object ErrorData { get { return errorData; } }

        string IExceptionLogger.OtherInfo
        {
            get { return string.IsNullOrEmpty(remoteStackTrace) ? null : "[Remote Trace]\r\n" + remoteStackTrace; }
        }
    }
}
