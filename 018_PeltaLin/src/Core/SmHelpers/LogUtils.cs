/*
 * Static logging front end that picks an ILogger once, formats messages and optional stack traces,
 * and forwards them. The logger is either set by SetLogger or resolved lazily by the Logger
 * property from InstanceFactory. If that yields nothing it falls back to EmptyLogger, which
 * discards everything. GetErrorTrace turns an exception and its inner exceptions into one text
 * block.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace PeltaLin.Core.SmHelpers
{
    internal static class LogUtils
    {

        #region - static -

        /// <summary>
        /// Shared by all threads. SetLogger overwrites it at any time, while lazy resolution only
        /// fills it when it is still null.
        /// </summary>
        private static ILogger logger;
        public static void SetLogger(ILogger logger)
        {
            LogUtils.logger = logger;
        }
        private static ILogger Logger
        {
            get
            {
                // Two threads may both resolve a logger here. CompareExchange keeps whichever was
                // stored first and drops the other instance, so all callers see one logger.
                if (logger == null)
                {
                    var log = InstanceFactory.GetObject<ILogger>(null, true);
                    if (log == null)
                    {
                        log = new EmptyLogger();
                    }
                    Interlocked.CompareExchange(ref logger, log, null);
                }                
                return logger;
            }
        }

        #region - debug -

        public static void LogInfo(string message, params object[] messageArgus)
        {
            // Formatting runs only when arguments are passed, so a message containing braces but
            // no arguments is logged unchanged instead of failing in string.Format.
            if (messageArgus != null && messageArgus.Length > 0)
            {
                message = string.Format(message, messageArgus);
            }

            Logger.Info(message);
        }
        public static void LogHeadInfoWithTrace(string head, string message, params object[] messageArgus)
        {
            if (messageArgus != null && messageArgus.Length > 0)
            {
                message = string.Format(message, messageArgus);
            }

            // The trace is captured here on the calling thread and appended directly after the
            // message text; its frames include this method.
            message = head + message + new StackTrace().ToString();
            Logger.Info(message);
        }
        public static void LogInfoWithTrace(string message, params object[] messageArgus)
        {
            if (messageArgus != null && messageArgus.Length > 0)
            {
                message = string.Format(message, messageArgus);
            }

            message = message + new StackTrace().ToString();
            Logger.Info(message);
        }

        #endregion
        #region - error -

        public static void LogError(Exception error)
        {
            // Logs the exception with a null message.
            Logger.Error(null, error);
        }

        public static void LogError(Exception error, string title, params object[] titleArgus)
        {
            if (titleArgus != null && titleArgus.Length > 0)
            {
                title = string.Format(title, titleArgus);
            }

            Logger.Error(title, error);
        }

        #endregion
        #region - class -

        /// <summary>
        /// Null-object logger: every member does nothing, and the Task-returning members return
        /// null rather than a Task object.
        /// </summary>
        private class EmptyLogger : ILogger
        {

            #region Implementation of ILogger

            void ILogger.Debug(string message)
            {
            }

            void ILogger.Debug(string message, Exception exception)
            {
            }

            Task ILogger.DebugAsync(string message)
            {
                return null;
            }

            Task ILogger.DebugAsync(string message, Exception exception)
            {
                return null;
            }

            void ILogger.DebugFormat(string format, params object[] args)
            {
            }

            Task ILogger.DebugFormatAsync(string format, params object[] args)
            {
                return null;
            }

            void ILogger.Error(string message)
            {
            }

            void ILogger.Error(string message, Exception exception)
            {
            }

            Task ILogger.ErrorAsync(string message)
            {
                return null;
            }

            Task ILogger.ErrorAsync(string message, Exception exception)
            {
                return null;
            }

            void ILogger.ErrorFormat(string format, params object[] args)
            {
            }

            Task ILogger.ErrorFormatAsync(string format, params object[] args)
            {
                return null;
            }

            void ILogger.Fatal(string message)
            {
            }

            void ILogger.Fatal(string message, Exception exception)
            {
            }

            Task ILogger.FatalAsync(string message)
            {
                return null;
            }

            Task ILogger.FatalAsync(string message, Exception exception)
            {
                return null;
            }

            void ILogger.FatalFormat(string format, params object[] args)
            {
            }

            Task ILogger.FatalFormatAsync(string format, params object[] args)
            {
                return null;
            }

            void ILogger.Info(string message)
            {
            }

            void ILogger.Info(string message, Exception exception)
            {
            }

            Task ILogger.InfoAsync(string message)
            {
                return null;
            }

            Task ILogger.InfoAsync(string message, Exception exception)
            {
                return null;
            }

            void ILogger.InfoFormat(string format, params object[] args)
            {
            }

            Task ILogger.InfoFormatAsync(string format, params object[] args)
            {
                return null;
            }

            void ILogger.Warn(string message)
            {
            }

            void ILogger.Warn(string message, Exception exception)
            {
            }

            Task ILogger.WarnAsync(string message)
            {
                return null;
            }

            Task ILogger.WarnAsync(string message, Exception exception)
            {
                return null;
            }

            void ILogger.WarnFormat(string format, params object[] args)
            {
            }

            Task ILogger.WarnFormatAsync(string format, params object[] args)
            {
                return null;
            }

            #endregion
        }

        #endregion
        #region - obj2string -

        /// <summary>
        /// Throws ArgumentNullException for null. Collects the chain from outer to innermost, then
        /// writes it innermost first. For A wrapping B wrapping C, the text holds C and then B,
        /// each marked as an inner exception and followed by a line break, and ends with A marked
        /// as the exception.
        /// </summary>
        public static string GetErrorTrace(Exception error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            var list = new List<Exception>();
            var e = error;
            while (e != null)
            {
                list.Add(e);
                e = e.InnerException;
            }
            var sb = new StringBuilder(1024);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var item = list[i];
                if (i == 0)
                {
                    sb.AppendFormat("[Exception]{0}: {1}\r\n{2}", item.GetType().Name, item.Message, item.StackTrace);
                }
                else
                {
                    sb.AppendFormat("[Inner Exception]{0}: {1}\r\n{2}\r\n", item.GetType().Name, item.Message, item.StackTrace);
                }
            }

            return sb.ToString();
        }

        #endregion

        #endregion

    }
}
