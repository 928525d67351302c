/*
 * USB ticket printer that builds its data exactly as RawTicketPrinter does: the document is
 * converted to ESC/POS commands using the adapter Settings and RetryTimes.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class UsbTicketPrinter : UsbPrinter
    {
        public UsbTicketPrinter() : base(PrintAdapterType.USBTicketPrinter) { }


        protected override byte[] GetPrintData(PrintTask printTask)
        {
            EscPosCommand[] commands = EscPosCommand.ConvetToEscPosCommand(printTask.PrintDocument, Settings, printTask.RetryTimes);
            List<byte> bytesList = new List<byte>();

            foreach (var command in commands)
            {
                // Bytes are appended in command order, so the result is one continuous stream in
                // the sequence that conversion produced.
                byte[] bytes = command.GetBytes();
                bytesList.AddRange(bytes);
            }

            return bytesList.ToArray();
        }
    }
}
