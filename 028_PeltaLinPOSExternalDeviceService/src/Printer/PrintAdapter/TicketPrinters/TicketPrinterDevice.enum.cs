/*
 * Lists ticket printer kinds, with General as the zero default.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public enum TicketPrinterDevice
    {
        General = 0, HPRT = 1, XPrinter = 2
    }
}
