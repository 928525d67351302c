namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// General (0) is the default when no specific ticket-printer model is set.
    /// </summary>
    public enum TicketPrinterDevice
    {
        General = 0,
        HPRT = 1,
        XPrinter = 2
    }
}
