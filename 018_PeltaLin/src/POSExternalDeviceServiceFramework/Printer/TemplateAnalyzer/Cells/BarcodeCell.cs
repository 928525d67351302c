/*
 * Builds a barcode image for a print template by encoding Content with ZXing into a bitmap. The
 * bitmap is then handed to ImageCell.OnPaint for fitting and saving. BarcodeType selects the ZXing
 * format. Width and height become encoding options unless either is -1; they default to 300 by 100
 * through the constructor chain. Nothing is drawn at construction: the first read of ImageData or
 * ImageFileName on the base class calls OnPaint.
 */
using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using PeltaLin.Domain.Services;

    using PeltaLin.Infrastructure;

    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// barcode cell
    /// </summary>
    public class BarcodeCell : ImageCell
    {
        /// <summary>
        /// Chains to CODE128 at the default 300 by 100 size.
        /// </summary>
        public BarcodeCell(string content)
            : this(BarcodeType.CODE128, content) { }

        public BarcodeCell(BarcodeType barcodeType, string content)
            : this(barcodeType, content, 300, 100) { }

        /// <summary>
        /// Width and Height have protected setters on ImageCell, so the constructors are the only
        /// place this class fixes the size.
        /// </summary>
        public BarcodeCell(BarcodeType barcodeType,
                           string content,
                           double width,
                           double height)
        {
            this.Content = content;
            this.Width = width;
            this.Height = height;
            this.BarcodeType = barcodeType;
        }

        public override ContentType ContentType
        {
            get
            {
                return ContentType.Barcode;
            }
        }

        public BarcodeType BarcodeType { get; set; }
        
        public string Content
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否固定宽度
        /// </summary>
        public bool UseFixedWidth { get; set; }

        /// <summary>
        /// Encodes only while no bitmap exists, then always defers to ImageCell for scaling and the
        /// temporary file.
        /// </summary>
        protected override void OnPaint()
        {
            // Both set means the barcode was already generated and saved as a temp file by an
            // earlier call, so encoding and saving are not repeated.
            if (!string.IsNullOrEmpty(this.imageFile) && this.imageData != null)
            {
                return;
            }
            if (this.imageData == null)
            {
                // Marks the bitmap as generated, so Dispose deletes the .bmp that base.OnPaint is
                // about to write.
                this.isTempImage = true;
                ZXing.BarcodeWriter barcode = new ZXing.BarcodeWriter();
                switch (this.BarcodeType)
                {
                    case BarcodeType.CODE93:
                        barcode.Format = ZXing.BarcodeFormat.CODE_93;
                        break;
                    case BarcodeType.CODE39:
                        barcode.Format = ZXing.BarcodeFormat.CODE_39;
                        break;
                    case BarcodeType.CODE128:
                        barcode.Format = ZXing.BarcodeFormat.CODE_128;
                        break;
                    case BarcodeType.CODEBAR:
                        barcode.Format = ZXing.BarcodeFormat.CODABAR;
                        break;
                    case BarcodeType.EAN13:
                        barcode.Format = ZXing.BarcodeFormat.EAN_13;
                        break;
                    case BarcodeType.EAN8:
                        barcode.Format = ZXing.BarcodeFormat.EAN_8;
                        break;
                    case BarcodeType.UPC_A:
                        barcode.Format = ZXing.BarcodeFormat.UPC_A;
                        break;
                    case BarcodeType.UPC_E:
                        barcode.Format = ZXing.BarcodeFormat.UPC_E;
                        break;
                    case BarcodeType.MSI:
                        barcode.Format = ZXing.BarcodeFormat.MSI;
                        break;
                    // Any BarcodeType not listed above falls back to CODE_128.
                    default:
                        barcode.Format = ZXing.BarcodeFormat.CODE_128;
                        break;
                }
                // A -1 in either dimension leaves ZXing's own default options in place instead of
                // forcing a size.
                if (this.Width != -1 && this.Height != -1)
                {
                    barcode.Options = new ZXing.Common.EncodingOptions
                    {
                        Height = (int)this.Height,
                        Width = (int)this.Width,
                    };
                }

                // The encoded bitmap goes straight into the shared imageData field that ImageCell
                // scales, saves and later disposes.
                this.imageData = barcode.Write(this.Content);
            }

            // imagePath is never set for this cell and imageFile is still empty, so the base takes
            // its temp-file branch: it shrinks the bitmap if it exceeds Width by Height or has
            // Padding, then saves it as a .bmp.
            base.OnPaint();
        }

        public float textFontSize { get; set; }
        public System.Drawing.FontFamily textFontFamily { get; set; }
        public System.Drawing.FontStyle textFontStyle { get;set; }
        public string ColorString { get; set; }
        public string Transform { get; set; }
    }
}
