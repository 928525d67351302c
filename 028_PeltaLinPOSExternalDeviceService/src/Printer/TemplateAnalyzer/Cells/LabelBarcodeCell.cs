/*
 * Renders text as a linear barcode bitmap for labels with ZXing. It follows the same lazy OnPaint
 * path as the other generated image cells: the bitmap is built on first access, flagged as
 * temporary, and saved to a BMP by the base class. Only the height is configured, so the writer
 * chooses the width, and the default height is 50.
 */
using ZXing;
using ZXing.Common;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class LabelBarcodeCell : ImageCell
    {
        public LabelBarcodeCell(string content)
            : this(LabelBarcodeType.Code_128, content)
        {
        }

        public LabelBarcodeCell(LabelBarcodeType barcodeType, string content)
            : this(barcodeType, content, 50d)
        {
        }

        /// <summary>
        /// This property hides ImageCell.Height, so code holding the cell as an ImageCell still
        /// reads the base value of 300.
        /// </summary>
        public double Height { get; private set; } = 50d;

        public LabelBarcodeCell(LabelBarcodeType barcodeType, string content, double height)
        {
            Content = content;
            Height = height;
            BarcodeType = barcodeType;
        }

        public override ContentType ContentType
        {
            get { return ContentType.Barcode; }
        }

        public LabelBarcodeType BarcodeType { get; set; }

        public string Content { get; private set; }

        protected override void OnPaint()
        {
            // Skip all work once both the bitmap and its saved file exist.
            if (!string.IsNullOrEmpty(imageFile) && imageData != null)
            {
                return;
            }

            if (imageData == null)
            {
                isTempImage = true;
                BarcodeWriter myWriter = new BarcodeWriter();
                // LabelBarcodeType values without a case of their own fall back to CODE_128.
                switch (BarcodeType)
                {
                    case LabelBarcodeType.Code_128:
                        myWriter.Format = BarcodeFormat.CODE_128;
                        break;
                    case LabelBarcodeType.Codabar:
                        myWriter.Format = BarcodeFormat.CODABAR;
                        break;
                    case LabelBarcodeType.Code_39:
                        myWriter.Format = BarcodeFormat.CODE_39;
                        break;
                    case LabelBarcodeType.Code_93:
                        myWriter.Format = BarcodeFormat.CODE_93;
                        break;
                    case LabelBarcodeType.EAN_8:
                        myWriter.Format = BarcodeFormat.EAN_8;
                        break;
                    case LabelBarcodeType.EAN_13:
                        myWriter.Format = BarcodeFormat.EAN_13;
                        break;
                    case LabelBarcodeType.UPCA:
                        myWriter.Format = BarcodeFormat.UPC_A;
                        break;
                    case LabelBarcodeType.UPCE:
                        myWriter.Format = BarcodeFormat.UPC_E;
                        break;
                    default:
                        myWriter.Format = BarcodeFormat.CODE_128;
                        break;
                }

                // A height of -1 keeps the writer's default options; any other value sets only the
                // height option.
                if (Height != -1d)
                {
                    EncodingOptions eo = new EncodingOptions();
                    eo.Height = (int)Height;
                    myWriter.Options = eo;
                }
                imageData = myWriter.Write(Content);
            }
            base.OnPaint();
        }
    }
}
