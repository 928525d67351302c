using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin
{
    /// <summary>
    /// Writes to the mapped logger; without one the message is dropped.
    /// </summary>
    public static class LogHelper
    {
        public static void LogError(string message, Exception exception)
        {
            if (LoggerFactory.TryGetLogger(out var logger))
            {
                logger.ErrorAsync(message, exception);
            }
        }
    }
}
