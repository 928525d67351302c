using System;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment module's log: Info takes the module's LogBuilder lines, the rest goes to PeltaLin.Logger.
    /// Like ProductModule's Logger, it sits in the module's namespace so the module's files find it first.
    /// </summary>
    internal static class Logger
    {
        public static void Info(LogBuilder builder)
        {
            if (builder != null)
            {
                Info(builder.ToString());
            }
        }

        public static void Info(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            LoggerFactory.GetLogger().Info(msg);
        }

        public static void Error(LogBuilder builder)
        {
            if (builder != null)
            {
                LoggerFactory.GetLogger().Error(builder.ToString());
            }
        }

        public static void Error(string msg, Exception exception = null)
        {
            PeltaLin.Logger.ErrorAsync(msg, exception);
        }

        public static Task ErrorAsync(Exception exception) => PeltaLin.Logger.ErrorAsync(exception);

        public static Task ErrorAsync(string message) => PeltaLin.Logger.ErrorAsync(message);

        public static Task ErrorAsync(string message, Exception exception) => PeltaLin.Logger.ErrorAsync(message, exception);

        public static Task WarnAsync(Exception exception) => PeltaLin.Logger.WarnAsync(exception);

        public static Task WarnAsync(string message) => PeltaLin.Logger.WarnAsync(message);

        public static Task WarnAsync(string message, Exception exception) => PeltaLin.Logger.WarnAsync(message, exception);
    }
}
