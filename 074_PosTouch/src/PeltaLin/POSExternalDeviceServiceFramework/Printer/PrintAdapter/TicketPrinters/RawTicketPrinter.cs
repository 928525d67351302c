/*
 * Builds the raw ESC/POS byte stream for a print task, registering with the base RawPrinter under
 * the raw ticket adapter type and supplying the bytes through its GetPrintData override.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class RawTicketPrinter : RawPrinter
    {
        public RawTicketPrinter()
            : base(PrintAdapterType.RawTicketPrinter)
        {
        }
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            // Conversion uses this adapter's Settings, and each command's bytes are appended in
            // the order the converter returns them; an empty command array yields an empty byte
            // array.
            EscPosCommand[] commands = EscPosCommand.ConvetToEscPosCommand(printTask.PrintDocument, Settings);
            List<byte> tempResponseBytes = new List<byte>();
            foreach (var item in commands)
            {
                var tempBytes = item.GetBytes();
                tempResponseBytes.AddRange(tempBytes);
            }
            return tempResponseBytes.ToArray();
        }
    }
}
