/*
 * Produces the image for a QR code drive cell by encoding Content with ZXing, using ImageSize when
 * one is set and 300 by 300 otherwise.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    using global::ZXing;

    public class QrCodeDriveCell : ImageDriveCell
    {
        public QrCodeDriveCell(string content)
          : base(content)
        {
        }

        protected override System.Drawing.Image CreateImage()
        {
            var encoder = new BarcodeWriter();
            encoder.Format = BarcodeFormat.QR_CODE;
            int width = 300;
            int height = 300;
            // Only a fully empty size (0 by 0) falls back to the 300 by 300 default. A size with
            // just one zero dimension is passed to ZXing unchanged.
            if (ImageSize != System.Drawing.Size.Empty)
            {
                width = ImageSize.Width;
                height = ImageSize.Height;
            }
            encoder.Options = new ZXing.Common.EncodingOptions()
            {
                Height = height,
                Width = width
            };

            return encoder.Write(this.Content);
        }

        public override DriveCellType CellType
        {
            get { return DriveCellType.QrCode; }
        }
    }
}
