using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.ShoppingcartModule
{
    /// <summary>
    /// The shopping-cart module's debug log: each message goes to the shared logger prefixed with
    /// its category (like ProductModule's Logger, it sits in the module's namespace so the module's
    /// files find it first).
    /// </summary>
    internal static class Logger
    {
        public static void Debug(string msg, string category)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            LoggerFactory.GetLogger().Debug(string.Format("{0} {1}", category, msg));
        }
    }
}
