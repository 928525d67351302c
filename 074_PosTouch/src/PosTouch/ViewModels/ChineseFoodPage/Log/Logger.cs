/*
 * Static logging helpers for the "ChineseFood" module. Each method prefixes the message with the
 * module name, adds an optional function name, and forwards the result to the logger from
 * LoggerFactory.GetLogger() at the Info, Debug, Warn or Error level. A null or empty msg is
 * dropped silently at every level, including the overload that carries an exception. The
 * per-feature loggers derive from this class and supply the function name through the two-argument
 * overloads.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.Log
{
    class Logger
    {
        #region Log Info
        /// <summary>
        /// Prefix written at the start of every entry.
        /// </summary>
        const string ModuleName = "ChineseFood";
        public static void Info(string msg)
        {
            // Null or empty messages are skipped rather than written as bare prefixes.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Given "ready", this writes "ChineseFood ready".
            string message = string.Format("{0} {1}", ModuleName, msg);
            // The logger is fetched from the factory on every call rather than cached.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info(message);
        }

        /// <summary>
        /// 记录信息
        /// </summary>
        /// <param name="functionName">功能名称</param>
        /// <param name="msg">信息</param>
        public static void Info(string functionName, string msg)
        {
            // Only msg is checked. A null functionName formats as empty text, giving "ChineseFood_
            // ready".
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // With functionName "PendingOrder" and msg "saved", this writes
            // "ChineseFood_PendingOrder saved".
            string message = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info(message);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        /// <param name="msg">信息</param>
        public static void Debug(string msg)
        {
            // Same empty-message rule as Info.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            string message = string.Format("{0} {1}", ModuleName, msg);
            // Written at Debug level, so whether it appears depends on the logger's configured
            // level.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Debug(message);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        /// <param name="functionName">功能名称</param>
        /// <param name="msg">信息</param>
        public static void Debug(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            // Same "module_function message" layout as the Info overload.
            string message = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Debug(message);
        }

        /// <summary>
        /// 记录警告信息
        /// </summary>
        /// <param name="msg">信息</param>
        public static void Warn(string msg)
        {
            // Same empty-message rule as the other levels.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            string message = string.Format("{0} {1}", ModuleName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Warn(message);
        }

        /// <summary>
        /// 记录警告信息
        /// </summary>
        /// <param name="functionName">功能名称</param>
        /// <param name="msg">信息</param>
        public static void Warn(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Same "module_function message" layout at Warn level.
            string message = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Warn(message);
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="msg">信息</param>
        public static void Error(string msg)
        {
            // Same empty-message rule at Error level.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            string message = string.Format("{0} {1}", ModuleName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error(message);
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="functionName">功能名称</param>
        /// <param name="msg">信息</param>
        public static void Error(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Same "module_function message" layout at Error level.
            string message = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error(message);
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="functionName">功能名称</param>
        /// <param name="msg">异常信息</param>
        /// <param name="ex">错误内容</param>
        public static void Error(string functionName, string msg, Exception ex)
        {
            // An empty msg returns here, so the exception is not logged either.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            string message = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);
            // The exception is handed to the logger together with the message rather than folded
            // into the text.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error(message, ex);
        }
        #endregion
    }
}
