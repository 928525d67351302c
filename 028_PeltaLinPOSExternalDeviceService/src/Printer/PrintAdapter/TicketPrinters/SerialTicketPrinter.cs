/*
 * Produces the raw bytes for a serial-port ticket printer in the same way as the parallel version.
 * It converts the document to ESC/POS commands with the Settings and retry count and joins their
 * bytes. Any command that throws while generating its bytes is logged and skipped, and the rest
 * still print.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class SerialTicketPrinter : SerialPrinter
    {
        public SerialTicketPrinter() : base(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapterType.SerialTicketPrinter) { }

        protected override byte[] GetPrintData(PrintTask printTask)
        {
            var cmdList = EscPosCommand.ConvetToEscPosCommand(printTask.PrintDocument, Settings, printTask.RetryTimes);
            var list = new List<byte>();
            foreach (var cmd in cmdList)
            {
                try
                {
                    // Bytes are appended in command order, so dropping a failed command does not
                    // shift the order of the others.
                    byte[] bts = cmd.GetBytes();
                    list.AddRange(bts);
                }
                catch(Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format(
                        "[SerialTicketPrinter.GetPrintData]生成指令“{0}”的打印数据异常，先跳过继续打印。",cmd.GetType()), ex);
                }
            }
            return list.ToArray();
        }
    }
}
