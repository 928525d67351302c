/*
 * Renders a one-dimensional barcode image that ImageDriveCell requests through CreateImage when
 * ImageData is first read, then converts and sizes for the WPF document. The cell's BarcodeType is
 * mapped to a ZXing format, the pixel size comes from ImageSize or a 180 by 60 default, and
 * Content is the text encoded.
 */
using System.Drawing;
using ZXing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 条码Element
    /// </summary>
    public class BarcodeDriveCell : ImageDriveCell
    {
        /// <summary>
        /// Here content is the text to encode, not an image file name as in the base class.
        /// </summary>
        public BarcodeDriveCell(BarcodeType barcodeType, string content)
            : base(content)
        {
            this.BarcodeType = barcodeType;
        }

        /// <summary>
        /// 条码类型
        /// </summary>
        public BarcodeType BarcodeType { get; private set; }

        /// <summary>
        /// 生成Image对象
        /// </summary>
        protected override Image CreateImage()
        {
            var writer = new ZXing.BarcodeWriter();
            // Each listed type maps one to one to a ZXing format; any value not listed falls back
            // to CODE_128.
            switch (this.BarcodeType)
            {
                case BarcodeType.CODE93:
                    writer.Format = BarcodeFormat.CODE_93;
                    break;
                case BarcodeType.CODE39:
                    writer.Format = BarcodeFormat.CODE_39;
                    break;
                case BarcodeType.CODE128:
                    writer.Format = BarcodeFormat.CODE_128;
                    break;
                case BarcodeType.CODEBAR:
                    writer.Format = BarcodeFormat.CODABAR;
                    break;
                case BarcodeType.EAN13:
                    writer.Format = BarcodeFormat.EAN_13;
                    break;
                case BarcodeType.EAN8:
                    writer.Format = BarcodeFormat.EAN_8;
                    break;
                case BarcodeType.UPC_A:
                    writer.Format = BarcodeFormat.UPC_A;
                    break;
                case BarcodeType.UPC_E:
                    writer.Format = BarcodeFormat.UPC_E;
                    break;
                case BarcodeType.MSI:
                    writer.Format = BarcodeFormat.MSI;
                    break;
                default:
                    writer.Format = BarcodeFormat.CODE_128;
                    break;
            }
            // Only Size.Empty keeps the 180 by 60 default; any other ImageSize replaces both
            // dimensions, e.g. a template size of 200 by 50 requests a 200 by 50 bitmap.
            int width = 180, height = 60;
            if (this.ImageSize != System.Drawing.Size.Empty)
            {
                width = this.ImageSize.Width;
                height = this.ImageSize.Height;
            }
            var options = new ZXing.Common.EncodingOptions();
            options.Height = height;
            options.Width = width;
            writer.Options = options;
            // The writer's bitmap is returned directly; ImageData keeps a non-null result, so
            // later reads reuse it instead of encoding again.
            var bitmap = writer.Write(this.Content);
            return bitmap;
        }

        public override DriveCellType CellType
        {
            get
            {
                return DriveCellType.Barcode;
            }
        }
    }
}
