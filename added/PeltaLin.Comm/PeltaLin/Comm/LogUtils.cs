using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using log4net;

namespace PeltaLin.Comm
{
    /// <summary>
    /// Static logging entry point of PeltaLin.Comm. Messages go to the log4net logger named by
    /// DefaultLogFileName, so each program (service, setting, test server) logs under its own name.
    /// </summary>
    public static class LogUtils
    {
        private static string defaultLogFileName = "PeltaLin";
        private static ILog logger;

        /// <summary>
        /// Name of the log the following messages go to. Setting it switches the logger.
        /// </summary>
        public static string DefaultLogFileName
        {
            get { return defaultLogFileName; }
            set
            {
                defaultLogFileName = string.IsNullOrEmpty(value) ? "PeltaLin" : value;
                logger = null;
            }
        }

        private static ILog Logger
        {
            get
            {
                ILog log = logger;
                if (log == null)
                {
                    log = LogManager.GetLogger(defaultLogFileName);
                    logger = log;
                }
                return log;
            }
        }

        public static void LogInfo(string message, params object[] messageArgus)
        {
            LogInfo((StackTrace)null, message, messageArgus);
        }

        /// <summary>
        /// A non-null trace is written after the message.
        /// </summary>
        public static void LogInfo(StackTrace trace, string message, params object[] messageArgus)
        {
            // string.Format runs only when arguments are given, so a message containing braces and
            // logged without arguments is passed through untouched.
            if (messageArgus != null && messageArgus.Length > 0)
            {
                message = string.Format(message, messageArgus);
            }
            if (trace != null)
            {
                message = message + "\r\n[Outter Trace]\r\n" + trace;
            }
            Logger.Info(message);
        }

        public static void LogError(Exception error)
        {
            LogError(null, error);
        }

        /// <summary>
        /// A non-empty title is written before the error trace.
        /// </summary>
        public static void LogError(string title, Exception error)
        {
            string text = GetErrorTrace(error, null);
            Logger.Error(string.IsNullOrEmpty(title) ? text : title + "\r\n" + text);
        }

        /// <summary>
        /// Builds text starting from the innermost exception, so for A wrapping B, B comes first as
        /// "[Inner Exception]B: ..." and A last as "[Exception]A: ...". A non-null trace is added at
        /// the end.
        /// </summary>
        public static string GetErrorTrace(Exception error, StackTrace trace)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            var list = new List<Exception>();
            for (var e = error; e != null; e = e.InnerException)
            {
                list.Add(e);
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
            if (trace != null)
            {
                sb.Append("\r\n[Outter Trace]\r\n");
                sb.Append(trace.ToString());
            }
            return sb.ToString();
        }
    }
}
