/*
 * Generates a QR code bitmap from Content with ZXing at the given size, 300 by 300 by default. It
 * hands the bitmap to ImageCell.OnPaint for fitting and for saving as a temporary .bmp. Width and
 * Height are overridden with their own 300 defaults, and ImageCell's scaling reads these
 * overridden values. Generation waits until ImageData or ImageFileName is first read.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using PeltaLin.Infrastructure;

    using ZXing;

    using ZXing.Common;

    public class QRCodeCell : ImageCell
    {
        public QRCodeCell(string content)
            : this(content, 300, 300) { }

        /// <summary>
        /// The virtual Width and Height overrides keep the base's protected setters, so only the
        /// constructors change the size.
        /// </summary>
        public override double Width { get; protected set; } = 300;

        public override double Height { get; protected set; } = 300;

        public QRCodeCell(string content,
                          double width,
                          double height)
        {
            this.Content = content;
            this.Width = width;
            this.Height = height;
        }

        public override ContentType ContentType
        {
            get
            {
                return ContentType.QRCCode;
            }
        }

        public string Content
        {
            get;
            private set;
        }

        protected override void OnPaint()
        {
            // Returns early once the QR code has been generated and saved, so the work is done
            // once per cell.
            if (!string.IsNullOrEmpty(this.imageFile) && this.imageData != null)
            {
                return;
            }
            if (this.imageData == null)
            {
                // Marks the image as generated, so Dispose removes its temp file.
                this.isTempImage = true;
                BarcodeWriter barcode = new BarcodeWriter();
                barcode.Format = BarcodeFormat.QR_CODE;
                // A -1 in either dimension skips the size options and leaves ZXing's defaults.
                if (this.Width != -1 && this.Height != -1)
                {
                    barcode.Options = new EncodingOptions
                    {
                        Height = (int)this.Height,
                        Width = (int)this.Width,
                    };
                }

                this.imageData = barcode.Write(this.Content);
            }

            // Scales the bitmap if it exceeds Width by Height or has Padding, then writes it to a
            // temporary .bmp.
            base.OnPaint();
        }

        public string Transform { get; set; }
    }
}
