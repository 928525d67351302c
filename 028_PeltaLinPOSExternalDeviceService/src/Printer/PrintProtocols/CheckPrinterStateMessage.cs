/*
 * Pairs a printer state with a message text describing it.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public class CheckPrinterStateMessage
    {
        public string Message { set; get; }
        public PrinterState PrinterState { set; get; }
    }
}
