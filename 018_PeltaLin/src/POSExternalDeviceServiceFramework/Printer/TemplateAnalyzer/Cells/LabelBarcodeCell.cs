/*
 * Label variant of the barcode cell: it encodes Content with ZXing in the format chosen by
 * LabelBarcodeType, sets only the barcode height (50 by default) and leaves the width to ZXing.
 * The constructors never set Width, so it stays at ImageCell's 300. As a result, base.OnPaint
 * shrinks any barcode wider than 300 or taller than Height, then saves the result as a temporary
 * .bmp. The image is built lazily on the first read of ImageData or ImageFileName.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    using ZXing;

    using ZXing.Common;

    /// <summary>
    /// 标签条码
    /// </summary>
    public class LabelBarcodeCell : ImageCell
    {
        public LabelBarcodeCell(string content)
            : this(LabelBarcodeType.Code_128, content)
        {
        }

        public LabelBarcodeCell(LabelBarcodeType barcodeType, string content)
            : this(barcodeType, content, 50)
        {

        }

        /// <summary>
        /// Width is not a parameter, so ImageCell's default of 300 applies to the fitting step.
        /// </summary>
        public LabelBarcodeCell(LabelBarcodeType barcodeType,
                           string content, 
                           double height)
        {
            this.Content = content;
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

        public LabelBarcodeType BarcodeType { get; set; }

        public string Content
        {
            get;
            private set;
        }

        /// <summary>
        /// Same flow as the other barcode cell: encode once while no bitmap exists, then always
        /// hand over to ImageCell.OnPaint.
        /// </summary>
        protected override void OnPaint()
        {
            // A bitmap with a saved temp file means earlier work is complete, so encoding and
            // saving are not repeated.
            if (!string.IsNullOrEmpty(this.imageFile) && this.imageData != null)
            {
                return;
            }
            if (this.imageData == null)
            {
                // Marks the bitmap as generated, so Dispose deletes its temporary .bmp.
                this.isTempImage = true;
                BarcodeWriter barcode = new BarcodeWriter();
                switch (this.BarcodeType)
                {
                    case LabelBarcodeType.Code_128:
                        barcode.Format = BarcodeFormat.CODE_128;
                        break;
                    case LabelBarcodeType.Codabar:
                        barcode.Format = BarcodeFormat.CODABAR;
                        break;
                    case LabelBarcodeType.Code_39:
                        barcode.Format = BarcodeFormat.CODE_39;
                        break;
                    case LabelBarcodeType.Code_93:
                        barcode.Format = BarcodeFormat.CODE_93;
                        break;
                    case LabelBarcodeType.EAN_8:
                        barcode.Format = BarcodeFormat.EAN_8;
                        break;
                    case LabelBarcodeType.EAN_13:
                        barcode.Format = BarcodeFormat.EAN_13;
                        break;
                    case LabelBarcodeType.UPCA:
                        barcode.Format = BarcodeFormat.UPC_A;
                        break;
                    case LabelBarcodeType.UPCE:
                        barcode.Format = BarcodeFormat.UPC_E;
                        break;
                    // Any LabelBarcodeType without a case above is encoded as CODE_128.
                    default:
                        barcode.Format = BarcodeFormat.CODE_128;
                        break;
                }
                // Only Height is passed to ZXing; a height of -1 keeps ZXing's default options
                // entirely.
                if (this.Height != -1)
                {
                    barcode.Options = new EncodingOptions
                    {
                        Height = (int)this.Height,
                    };
                }

                // Stores the encoded bitmap in the shared field that ImageCell later scales, saves
                // and disposes.
                this.imageData = barcode.Write(this.Content);
            }

            base.OnPaint();
        }
    }
}
