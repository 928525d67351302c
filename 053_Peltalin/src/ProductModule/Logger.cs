/*
 * Prefixes each message with the module name, and optionally a function name, then passes it to
 * the shared logger from LoggerFactory at Info or Debug level. Null or empty messages are dropped
 * before any formatting. SellOffLogger hides the one-argument methods with versions that always
 * tag messages with a fixed function name.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.ProductModule
{
    class Logger
    {
        private const string ModuleName = "ProductModule";

        public static void Info(string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            string recordDetail = string.Format("{0} {1}", ModuleName, msg);

            LoggerFactory.GetLogger().Info(recordDetail);
        }

        public static void Info(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            // With a function name of Save and a message of done, this yields "ProductModule_Save
            // done"; the function name is not checked, so a null one leaves "ProductModule_ done".
            string recordDetail = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);

            LoggerFactory.GetLogger().Info(recordDetail);
        }

        public static void Debug(string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            string recordDetail = string.Format("{0} {1}", ModuleName, msg);

            LoggerFactory.GetLogger().Debug(recordDetail);
        }

        public static void Debug(string functionName, string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            string recordDetail = string.Format("{0}_{1} {2}", ModuleName, functionName, msg);

            LoggerFactory.GetLogger().Debug(recordDetail);
        }
    }
    class SellOffLogger : Logger
    {
        private const string FunctionName = "SellOff";

        /// <summary>
        /// Because this is a hiding static method, only calls made through SellOffLogger get the
        /// SellOff tag; calls through Logger still use the untagged overload.
        /// </summary>
        new public static void Info(string msg)
        {
            Logger.Info(FunctionName, msg);
        }

        new public static void Debug(string msg)
        {
            Logger.Debug(FunctionName, msg);
        }
    }
}
