using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin
{
    /// <summary>
    /// Writes to the mapped logger; without one the message is dropped.
    /// </summary>
    public static class LogHelper
    {
        public static void LogError(string message, Exception exception = null)
        {
            if (LoggerFactory.TryGetLogger(out var logger))
            {
                logger.ErrorAsync(message, exception);
            }
        }

        public static void LogInfo(string message, Exception exception = null)
        {
            if (LoggerFactory.TryGetLogger(out var logger))
            {
                logger.InfoAsync(message, exception);
            }
        }

        /// <summary>
        /// Writes "HH:mm:ss.fff [Source] message" to the console, for tracing while developing.
        /// </summary>
        public static void OutputConsole<TSource>(string message)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, typeof(TSource).Name, message);
        }
    }
}
