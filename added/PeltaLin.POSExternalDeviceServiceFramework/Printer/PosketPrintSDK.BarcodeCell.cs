using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    internal partial class PosketPrintSDK
    {
        /// <summary>
        /// The built IRFIDPrinterSDK hands the whole barcode cell over; the Posket printer draws its
        /// content with the cell's alignment and colour.
        /// </summary>
        public void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg)
        {
            PrintBarcode(barcodeCell.Content, font, recf, barcodeCell.Align, barcodeCell.ColorString, deg);
        }
    }
}
