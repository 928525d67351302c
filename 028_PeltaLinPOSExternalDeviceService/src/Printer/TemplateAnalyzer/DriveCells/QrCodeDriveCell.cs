/*
 * Generates a QR code image from Content with ZXing when ImageData is first read. The requested
 * size is ImageSize when set and 300 by 300 otherwise, so a template size of 120 by 120 asks for a
 * 120 by 120 bitmap.
 */
using System.Drawing;
using ZXing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 二维码（QrCode，Quick response code） 是高速识读的。
    /// </summary>
    public class QrCodeDriveCell : ImageDriveCell
    {
        public QrCodeDriveCell(string content)
            : base(content)
        {
        }

        protected override Image CreateImage()
        {
            var writer = new ZXing.BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            int width = 300, height = 300;
            if (this.ImageSize != System.Drawing.Size.Empty)
            {
                width = this.ImageSize.Width;
                height = this.ImageSize.Height;
            }
            var options = new ZXing.Common.EncodingOptions();
            options.Height = height;
            options.Width = width;
            writer.Options = options;
            var bitmap = writer.Write(this.Content);
            return bitmap;
        }

        public override DriveCellType CellType
        {
            get
            {
                return DriveCellType.QrCode;
            }
        }
    }
}
