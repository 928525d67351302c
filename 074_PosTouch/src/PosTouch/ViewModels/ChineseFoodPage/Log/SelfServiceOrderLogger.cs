/*
 * Logs under the function name "SelfServiceOrder". The one-argument Info and Debug hide Logger's
 * versions. The orderNo overloads prefix the message with the self-service order number through
 * BuildOrderMessage. Calling this class's Info(string, string) binds to the orderNo overload, not
 * to Logger's functionName overload.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.Log
{
    class SelfServiceOrderLogger : Logger
    {
        const string FunctionName = "SelfServiceOrder";
        public new static void Info(string msg)
        {
            Logger.Info(FunctionName, msg);
        }

        public static void Info(string orderNo, string msg)
        {
            Logger.Info(FunctionName, BuildOrderMessage(orderNo, msg));
        }

        public new static void Debug(string msg)
        {
            Logger.Debug(FunctionName, msg);
        }

        public static void Debug(string orderNo, string msg)
        {
            Logger.Debug(FunctionName, BuildOrderMessage(orderNo, msg));
        }

        public static void Warn(string orderNo, string msg)
        {
            Logger.Warn(FunctionName, BuildOrderMessage(orderNo, msg));
        }

        public static void Error(string orderNo, string msg, Exception ex)
        {
            Logger.Error(FunctionName, BuildOrderMessage(orderNo, msg), ex);
        }

        /// <summary>
        /// With orderNo "A1" and msg "paid", this gives "自助单号：A1，paid". The prefix makes the text
        /// non-empty, so an empty msg still gets logged.
        /// </summary>
        private static string BuildOrderMessage(string orderNo, string msg)
        {
            return string.Format("自助单号：{0}，{1}", orderNo, msg);
        }
    }
}
