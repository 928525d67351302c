using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.TicketModule
{
    /// <summary>
    /// The ticket module's log: Info takes the module's LogBuilder lines, Error a message; both go
    /// to the shared logger. Like the payment and product modules' Logger, it sits in the module's
    /// namespace so the module's files find it first.
    /// </summary>
    internal static class Logger
    {
        public static void Info(LogBuilder builder)
        {
            if (builder != null)
            {
                LoggerFactory.GetLogger().Info(builder.ToString());
            }
        }

        public static void Error(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            LoggerFactory.GetLogger().Error(msg);
        }
    }
}
