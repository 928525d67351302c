/*
 * Writes informational print-module log lines through the shared logger, prefixing each with
 * "[PrintModule]" and dropping null or empty messages without logging anything.
 */
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.Printer
{
    internal class PrinterLogger
    {
        internal static void Info(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            LoggerFactory.GetLogger().InfoFormat("[PrintModule] {0}", message);
        }

        internal static void Info(string printType, string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            // With no print type, the call falls back to the one-argument overload, so the line
            // has no blank gap where the type would go.
            if (string.IsNullOrEmpty(printType))
            {
                Info(message);
                return;
            }
            LoggerFactory.GetLogger().InfoFormat("[PrintModule] {0} {1}", printType, message);
        }
    }

    internal class HostKitchenPrintLogger
    {
        internal static void Info(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            PrinterLogger.Info(message, "HostKitchenPrint");
        }
    }
}
