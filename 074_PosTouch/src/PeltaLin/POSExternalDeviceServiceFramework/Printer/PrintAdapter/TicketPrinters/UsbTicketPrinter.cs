/*
 * Supplies the ESC/POS byte stream for a print task under the USB ticket adapter type; apart from
 * that type, the code matches RawTicketPrinter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class UsbTicketPrinter : RawPrinter
    {
        public UsbTicketPrinter()
            : base(PrintAdapterType.USBTicketPrinter)
        {
        }
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            // Each command's bytes are appended in the converter's order to form one contiguous
            // array; an empty command array gives an empty array.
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
