/*
 * Pairs a Windows printer name with an integer RFID version.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class WindowsRFIDPrinterAddress
    {
        public string PrinterName { get; set; }
        public int RFIDVersion { get; set; }
    }
}
