/*
 * Raw ticket printer whose data is the task's document converted to ESC/POS commands, with each
 * command's bytes concatenated in order.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class RawTicketPrinter : RawPrinter
    {
        public RawTicketPrinter() : base(PrintAdapterType.RawTicketPrinter) { }

        /// <summary>
        /// An array is always returned when conversion succeeds, so with no commands
        /// RawPrinter.Print sends an empty array rather than stopping at its null check.
        /// </summary>
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            EscPosCommand[] commands = EscPosCommand.ConvetToEscPosCommand(printTask.PrintDocument, Settings, printTask.RetryTimes) ;
            List<byte> bytesList = new List<byte>();

            foreach (var command in commands)
            {
                byte[] bytes = command.GetBytes();
                bytesList.AddRange(bytes);
            }

            return bytesList.ToArray();
        }
    }
}
