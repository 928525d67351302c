/*
 * Renders text as a linear barcode bitmap with ZXing so it can be printed like any image cell.
 * OnPaint runs lazily whenever the inherited ImageData or ImageFileName getter is read. It builds
 * the bitmap once, flags it as temporary, and then calls the base OnPaint, which saves the bitmap
 * to a BMP file that Dispose later deletes. When no size is given, the cell is 300 by 100.
 */
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class BarcodeCell : ImageCell
    {
        public BarcodeCell(string content)
            : this(BarcodeType.CODE128, content)
        {
        }

        public BarcodeCell(BarcodeType barcodeType, string content)
            : this(barcodeType, content, 300d, 100d)
        {
        }

        public BarcodeCell(BarcodeType barcodeType, string content, double width, double height)
        {
            Content = content;
            Width = width;
            Height = height;
            BarcodeType = barcodeType;
        }

        public override ContentType ContentType
        {
            get { return ContentType.Barcode; }
        }

        public BarcodeType BarcodeType { get; set; }

        public string Content { get; private set; }

        protected override void OnPaint()
        {
            // Once both the bitmap and its saved file exist, repeated getter calls return here
            // without regenerating anything.
            if (!string.IsNullOrEmpty(imageFile) && imageData != null)
            {
                return;
            }

            if (imageData == null)
            {
                // Flagging the image as temporary makes Dispose delete the BMP that base.OnPaint
                // writes for it.
                isTempImage = true;
                BarcodeWriter myWriter = new BarcodeWriter();
                // Enum values without a case of their own fall back to CODE_128.
                switch (BarcodeType)
                {
                    case BarcodeType.CODE93:
                        myWriter.Format = BarcodeFormat.CODE_93;
                        break;
                    case BarcodeType.CODE39:
                        myWriter.Format = BarcodeFormat.CODE_39;
                        break;
                    case BarcodeType.CODE128:
                        myWriter.Format = BarcodeFormat.CODE_128;
                        break;
                    case BarcodeType.CODEBAR:
                        myWriter.Format = BarcodeFormat.CODABAR;
                        break;
                    case BarcodeType.EAN13:
                        myWriter.Format = BarcodeFormat.EAN_13;
                        break;
                    case BarcodeType.EAN8:
                        myWriter.Format = BarcodeFormat.EAN_8;
                        break;
                    case BarcodeType.UPC_A:
                        myWriter.Format = BarcodeFormat.UPC_A;
                        break;
                    case BarcodeType.UPC_E:
                        myWriter.Format = BarcodeFormat.UPC_E;
                        break;
                    case BarcodeType.MSI:
                        myWriter.Format = BarcodeFormat.MSI;
                        break;
                    default:
                        myWriter.Format = BarcodeFormat.CODE_128;
                        break;
                }
                // If either size is -1, the writer keeps its own default options, so both sizes
                // must be set for them to apply.
                if (Width != -1d && Height != -1d)
                {
                    EncodingOptions eo = new EncodingOptions();
                    eo.Height = (int)Height;
                    eo.Width = (int)Width;
                    myWriter.Options = eo;
                }
                imageData = myWriter.Write(Content);
            }
            // These constructors never set imagePath, so the base call takes the branch that saves
            // the fresh bitmap to a temporary file.
            base.OnPaint();
        }

        public float textFontSize { get; set; }

        public FontFamily textFontFamily { get; set; }

        public FontStyle textFontStyle { get; set; }
    }
}
