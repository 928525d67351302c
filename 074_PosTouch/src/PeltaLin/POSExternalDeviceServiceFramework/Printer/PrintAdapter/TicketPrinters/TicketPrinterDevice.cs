/*
 * Lists ticket printer device kinds; General is 0, the default value.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public enum TicketPrinterDevice
    {
        General,
        HPRT
    }
}
