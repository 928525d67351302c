/*
 * Base for the printer adapters: the adapter type is fixed at construction, and the settings are
 * handed by subclasses to command conversion.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class BasePrinter
    {
        PrintAdapterType printAdapterType;

        public BasePrinter(PrintAdapterType adapterType)
        {
            this.printAdapterType = adapterType;
        }

        public PrintAdapterType PrintAdapterType => printAdapterType;


        public PrintAdapterSettings Settings { get; set; }
    }
}
