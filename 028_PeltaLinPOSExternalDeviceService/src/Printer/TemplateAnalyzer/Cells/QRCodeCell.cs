/*
 * Renders text as a QR code bitmap with ZXing. The bitmap is built lazily in OnPaint, flagged as
 * temporary, and saved to a BMP by the base class; the default size is 300 by 300.
 */
using ZXing;
using ZXing.Common;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class QRCodeCell : ImageCell
    {
        public QRCodeCell(string content)
            : this(content, 300d, 300d)
        {
        }

        /// <summary>
        /// Width and Height hide the ImageCell properties of the same names, so the base values
        /// stay at 300 whatever the constructor receives.
        /// </summary>
        public double Width { get; private set; } = 300d;

        public double Height { get; private set; } = 300d;

        public QRCodeCell(string content, double width, double height)
        {
            Content = content;
            Width = width;
            Height = height;
        }

        public override ContentType ContentType
        {
            get { return ContentType.QRCCode; }
        }

        public string Content { get; private set; }

        protected override void OnPaint()
        {
            if (!string.IsNullOrEmpty(imageFile) && imageData != null)
            {
                return;
            }

            if (imageData == null)
            {
                isTempImage = true;
                BarcodeWriter myWriter = new BarcodeWriter();
                myWriter.Format = BarcodeFormat.QR_CODE;

                // If either size is -1, the writer keeps its default options.
                if (Width != -1d && Height != -1d)
                {
                    EncodingOptions eo = new EncodingOptions();
                    eo.Height = (int)Height;
                    eo.Width = (int)Width;
                    myWriter.Options = eo;
                }
                imageData = myWriter.Write(Content);
            }
            base.OnPaint();
        }
    }
}
