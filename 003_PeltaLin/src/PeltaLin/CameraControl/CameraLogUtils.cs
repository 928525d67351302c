/*
 * Sends camera log messages to a single injected logger, filling in optional format arguments and
 * adding an info or error tag before passing them on. SetLogger must be called first; until then,
 * or after it is given null, every call does nothing. Overloads without isAsync pass false, and
 * the exception-only overload sends just the tag.
 */
using System;

namespace PeltaLin.CameraControl
{
    /// <summary>
    /// 摄像头日志类
    /// </summary>
    class CameraLogUtils
    {
        /// <summary>
        /// Static, so whichever logger SetLogger last stored is used by every later call from any
        /// caller.
        /// </summary>
        private static ICameraLogger logger;

        private static void CheckMessage(ref string message, object[] argus)
        { 
            // Formatting runs only when arguments are given, so a message containing braces but no
            // arguments passes through unchanged; "id {0}" with 5 becomes "id 5".
            if( argus!= null&& argus.Length> 0) 
                message = string.Format(message, argus);
        }

        public static void SetLogger(ICameraLogger l) { logger = l; }

        #region Log Info

        public static void LogInfo(bool isAsync, string message, params object[] messageArgus)
        {
            // Reading the field once means the null check and the call use the same instance even
            // if SetLogger runs in between.
            ICameraLogger useLogger = logger;
            if (useLogger != null)
            {
                CheckMessage(ref message, messageArgus);
                useLogger.LogInfo(isAsync, "[AI摄像头信息]" + message);
            }
        }

        public static void LogInfo(string message, params object[] messageArgus) {LogInfo(false, message, messageArgus); }

        #endregion

        #region Log Error

        public static void LogError(bool isAsync, string message, params object[] messageArgus)
        {
            ICameraLogger useLogger = logger;
            if ( useLogger != null)
            {
                CheckMessage(ref message, messageArgus);
                // This overload has no exception, so null is passed in that slot.
                useLogger.LogError(isAsync, null, "[AI摄像头异常]" + message);
            }
        }

        public static void LogError(string message, params object[] messageArgus) { LogError(false, message, messageArgus); }

        public static void LogError(bool isAsync, Exception ex,string message,params object[] messageArgus)
        {
            ICameraLogger useLogger = logger;
            if (useLogger != null)
            { 
                CheckMessage(ref message, messageArgus);
                useLogger.LogError(isAsync, ex, "[AI摄像头异常]" + message);
            }
        }

        public static void LogError(Exception ex, string message, params object[] messageArgus) { LogError(false, ex, message, messageArgus); }

        public static void LogError(bool isAsync, Exception ex)
        {
            ICameraLogger useLogger = logger;
            if ( useLogger != null) useLogger.LogError(isAsync, ex,"[AI摄像头异常]");
        }

        public static void LogError(Exception ex) { LogError(false, ex); }

        #endregion
    }
}
