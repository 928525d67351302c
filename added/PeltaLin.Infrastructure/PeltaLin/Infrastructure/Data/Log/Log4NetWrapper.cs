/*
 * Adapts log4net's ILog to the program's ILogger. Each of the five levels has a plain, an
 * exception and a format form, and each forwards straight to the matching ILog call. Each also has
 * async twins that run that same synchronous method inside Task.Run. No state is kept besides the
 * one ILog given at construction, so one instance can be shared by all callers.
 */
using System;
using System.Threading.Tasks;
using log4net;
using PeltaLin.Core;

namespace PeltaLin.Infrastructure.Data.Log
{
    /// <summary>
    /// The ILogger the programs map: writes through log4net (as configured by the program's
    /// XmlConfigurator call). The async methods write on a pool thread.
    /// </summary>
    public class Log4NetWrapper : ILogger
    {
        private readonly ILog log;

        /// <summary>
        /// All messages go out under the logger named after Log4NetWrapper, not after the class
        /// that writes them, so per-class settings in the log4net configuration see only this one
        /// name.
        /// </summary>
        public Log4NetWrapper()
            : this(LogManager.GetLogger(typeof(Log4NetWrapper)))
        {
        }

        public Log4NetWrapper(ILog log)
        {
            // Rejecting null here means the forwarding methods never need their own check.
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Debug(string message) => log.Debug(message);
        public void Debug(string message, Exception exception) => log.Debug(message, exception);
        public void DebugFormat(string format, params object[] args) => log.DebugFormat(format, args);
        /// <summary>
        /// The returned task finishes once log4net has written the message. An exception from
        /// log4net is carried in the task rather than thrown to the caller, and two async calls
        /// made in a row may be written in either order.
        /// </summary>
        public Task DebugAsync(string message) => Task.Run(() => Debug(message));
        public Task DebugAsync(string message, Exception exception) => Task.Run(() => Debug(message, exception));
        public Task DebugFormatAsync(string format, params object[] args) => Task.Run(() => DebugFormat(format, args));

        public void Info(string message) => log.Info(message);
        public void Info(string message, Exception exception) => log.Info(message, exception);
        public void InfoFormat(string format, params object[] args) => log.InfoFormat(format, args);
        public Task InfoAsync(string message) => Task.Run(() => Info(message));
        public Task InfoAsync(string message, Exception exception) => Task.Run(() => Info(message, exception));
        public Task InfoFormatAsync(string format, params object[] args) => Task.Run(() => InfoFormat(format, args));

        public void Warn(string message) => log.Warn(message);
        public void Warn(string message, Exception exception) => log.Warn(message, exception);
        public void WarnFormat(string format, params object[] args) => log.WarnFormat(format, args);
        public Task WarnAsync(string message) => Task.Run(() => Warn(message));
        public Task WarnAsync(string message, Exception exception) => Task.Run(() => Warn(message, exception));
        public Task WarnFormatAsync(string format, params object[] args) => Task.Run(() => WarnFormat(format, args));

        public void Error(string message) => log.Error(message);
        public void Error(string message, Exception exception) => log.Error(message, exception);
        public void ErrorFormat(string format, params object[] args) => log.ErrorFormat(format, args);
        public Task ErrorAsync(string message) => Task.Run(() => Error(message));
        public Task ErrorAsync(string message, Exception exception) => Task.Run(() => Error(message, exception));
        public Task ErrorFormatAsync(string format, params object[] args) => Task.Run(() => ErrorFormat(format, args));

        public void Fatal(string message) => log.Fatal(message);
        public void Fatal(string message, Exception exception) => log.Fatal(message, exception);
        public void FatalFormat(string format, params object[] args) => log.FatalFormat(format, args);
        public Task FatalAsync(string message) => Task.Run(() => Fatal(message));
        public Task FatalAsync(string message, Exception exception) => Task.Run(() => Fatal(message, exception));
        public Task FatalFormatAsync(string format, params object[] args) => Task.Run(() => FatalFormat(format, args));
    }
}
