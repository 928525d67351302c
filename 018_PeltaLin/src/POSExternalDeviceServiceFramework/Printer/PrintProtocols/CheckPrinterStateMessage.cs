/*
 * Carries a printer state together with a text message describing it.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public class CheckPrinterStateMessage
    {
        public string Message { get; set; }

        public PrinterState PrinterState { get; set; }
    }
}
