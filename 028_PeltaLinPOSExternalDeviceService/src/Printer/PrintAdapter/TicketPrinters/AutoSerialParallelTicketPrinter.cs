/*
 * Supplies the ticket-printer versions of the serial and parallel printers to the auto
 * serial/parallel base class through its two factory overrides. It also gives the adapter a fixed
 * id string.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class AutoSerialParallelTicketPrinter : AutoSerialParallelPrinter
    {
        public AutoSerialParallelTicketPrinter()
            :base(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapterType.SerialTicketPrinter)
        {
        }

        public override string GetPrintAdapterId()
        {
            return "AutoSerialParallelTicketPrinter";
        }

        /// <summary>
        /// Factory override that returns a new ESC/POS parallel ticket printer each time it is
        /// called.
        /// </summary>
        protected override ParallelPrinter CreateParallelPrinter()
        {
            return new ParallelTicketPrinter();
        }

        /// <summary>
        /// Factory override that returns a new ESC/POS serial ticket printer each time it is
        /// called.
        /// </summary>
        protected override SerialPrinter CreateSerialPrinter()
        {
            return new SerialTicketPrinter();
        }
    }
}
