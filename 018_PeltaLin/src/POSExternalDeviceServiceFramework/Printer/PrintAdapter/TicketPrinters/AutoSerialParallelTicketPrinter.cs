/*
 * Ticket variant of AutoSerialParallelPrinter: its overrides supply ParallelTicketPrinter and
 * SerialTicketPrinter instances and a fixed adapter id. Its constructor passes
 * PrintAdapterType.SerialTicketPrinter to the base.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class AutoSerialParallelTicketPrinter : AutoSerialParallelPrinter
    {
        public AutoSerialParallelTicketPrinter() : base(PrintAdapterType.SerialTicketPrinter)
        {
        }

        /// <summary>
        /// The id is a constant, so every instance reports the same value.
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return "AutoSerialParallelTicketPrinter";
        }

        protected override ParallelPrinter CreateParallelPrinter()
        {
            return new ParallelTicketPrinter();
        }

        protected override SerialPrinter CreateSerialPrinter()
        {
            return new SerialTicketPrinter();
        }
    }
}
