using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// The module's error log entry (written from the member authentication view models, which call
    /// Logger.WriteErrorLog.Invoke(message, exception)): the message goes to the till's logger.
    /// </summary>
    internal static class Logger
    {
        public static readonly Action<string, Exception> WriteErrorLog = (msg, ex) => LoggerFactory.GetLogger().ErrorAsync(msg, ex);
    }
}
