/*
 * Holds a printer name in a plain get/set property with no validation.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class RawPrinterAddress
    {
        private string _printerName;

        public string PrinterName
        {
            get { return _printerName; }
            set { _printerName = value; }
        }
    }
}
