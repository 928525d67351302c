/*
 * Logging contract with five levels: Debug, Info, Warn, Error and Fatal. Each level has six
 * methods: a plain message, a message with an exception, and a format string with arguments, each
 * in a synchronous form and in an async form returning a Task. Implementations decide where
 * entries go and how the async forms complete.
 */
namespace PeltaLin.Core
{
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;

    public interface ILogger
    {
        void Debug(string message);
        void Debug(string message, Exception exception);
        void DebugFormat(string format, params object[] args);
        Task DebugAsync(string message);
        Task DebugAsync(string message, Exception exception);
        Task DebugFormatAsync(string format, params object[] args);
        void Info(string message);
        void Info(string message, Exception exception);
        void InfoFormat(string format, params object[] args);
        Task InfoAsync(string message);
        Task InfoAsync(string message, Exception exception);
        Task InfoFormatAsync(string format, params object[] args);
        void Warn(string message);
        void Warn(string message, Exception exception);
        void WarnFormat(string format, params object[] args);
        Task WarnAsync(string message);
        Task WarnAsync(string message, Exception exception);
        Task WarnFormatAsync(string format, params object[] args);
        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string format, params object[] args);
        Task ErrorAsync(string message);
        Task ErrorAsync(string message, Exception exception);
        Task ErrorFormatAsync(string format, params object[] args);
        void Fatal(string message);
        void Fatal(string message, Exception exception);
        void FatalFormat(string format, params object[] args);
        Task FatalAsync(string message);
        Task FatalAsync(string message, Exception exception);
        Task FatalFormatAsync(string format, params object[] args);
    }
}
