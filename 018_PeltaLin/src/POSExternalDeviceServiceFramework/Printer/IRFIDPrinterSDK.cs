/*
 * Declares the label printer SDK calls for RFID labels: connect, set up the label size, draw text,
 * images, barcodes and RFID data, then print and close.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IRFIDPrinterSDK
    {
        bool ConnectionToDevice();
        bool CloseToDevice();
        /// <summary>
        /// Takes height before width.
        /// </summary>
        bool InitLabelHeader(float height, float width);
        void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg);
        void PrintImage(Bitmap bmp, string imgFileName, RecF recf);
        void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg);
        void PrintRFIDText(RFIDCell rfidCell);
        bool PrintLabel();
    }
}
