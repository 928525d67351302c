/*
 * Logging front for the hang-order module. Each call tags the message with a fixed module prefix,
 * optionally joined to a function name, and forwards it at the matching level to the logger that
 * LoggerFactory.GetLogger returns. The subclass supplies a fixed function name for its own Info
 * and Debug calls.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PosTouch
{
    /// <summary>
    /// 外卖日志
    /// </summary>
    public class HangOrderLogger
    {
        private const string ModuleName = "HangOrderModule";
        public static void Info(string msg)
        {
            // Null or empty messages are dropped without logging, and every method here applies
            // the same check before building text.
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName} {msg}";
            LoggerFactory.GetLogger().Info(info);
        }
        public static void Info(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            // Example: Info("Load", "ok") logs "HangOrderModule_Load ok"; a null functionName
            // interpolates as empty and gives "HangOrderModule_ ok".
            var info = $"{ModuleName}_{functionName} {msg}";
            LoggerFactory.GetLogger().Info(info);
        }
        public static void Debug(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName} {msg}";
            LoggerFactory.GetLogger().Debug(info);
        }
        public static void Debug(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName}_{functionName} {msg}";
            LoggerFactory.GetLogger().Debug(info);
        }
        public static void Warn(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName} {msg}";
            LoggerFactory.GetLogger().Warn(info);
        }
        /// <param name="functionName">函數名</param>
        /// <param name="msg">信息</param>
        public static void Warn(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName}_{functionName} {msg}";
            LoggerFactory.GetLogger().Warn(info);
        }
        public static void Error(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName} {msg}";
            LoggerFactory.GetLogger().Error(info);
        }

        public static void Error(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName}_{functionName} {msg}";
            LoggerFactory.GetLogger().Error(info);
        }
        public static void Error(string functionName, string msg, Exception ex)
        {
            if (string.IsNullOrEmpty(msg)) return;
            var info = $"{ModuleName}_{functionName} {msg}";
            // The exception is passed to the logger as a separate argument instead of being folded
            // into the message text.
            LoggerFactory.GetLogger().Error(info, ex);
        }
    }

    /// <summary>
    /// 触屏使用的Socket
    /// 有关于触屏使用的套接字进程的一些信息
    /// </summary>
    public class SocketHangorderLogger : HangOrderLogger
    {
        /// <summary>
        /// Fixed function name, so SocketHangorderLogger.Info("x") logs
        /// "HangOrderModule_SocketHangorder x".
        /// </summary>
        private const string FunctionName = "SocketHangorder";

        /// <summary>
        /// new hides the base static method only when it is called through this class name. Warn
        /// and Error with one argument are not hidden, so calling them through this class still
        /// logs with the bare module prefix.
        /// </summary>
        public new static void Info(string msg)
        {
            HangOrderLogger.Info(FunctionName, msg);
        }

        public new static void Debug(string msg)
        {
            HangOrderLogger.Debug(FunctionName, msg);
        }
    }
}
