using System.Drawing;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace PeltaLin.Infrastructure.CodeEncoders
{
    /// <summary>
    /// Draws QR codes (UTF-8 text) as bitmaps, optionally with an icon in the middle.
    /// </summary>
    public class QRCodeEncoder
    {
        public static QRCodeEncoder Current { get; } = new QRCodeEncoder();

        /// <summary>
        /// A width x height bitmap of the code; margin keeps the quiet zone of white modules around
        /// it that scanners expect.
        /// </summary>
        public Bitmap CreateImage(string content, int width, int height, bool margin)
        {
            return CreateImage(content, width, height, margin, ErrorCorrectionLevel.M);
        }

        /// <summary>
        /// Like CreateImage, with icon drawn in the centre at iconSizePercent of the code's width,
        /// on a white border of iconBorderWidth pixels. The highest error correction keeps the code
        /// readable under the icon.
        /// </summary>
        public Bitmap CreateImage(string content, int width, int height, Image icon, float iconSizePercent, int iconBorderWidth, bool margin)
        {
            Bitmap bitmap = CreateImage(content, width, height, margin, ErrorCorrectionLevel.H);
            if (icon == null)
            {
                return bitmap;
            }
            int iconWidth = (int)(width * iconSizePercent / 100f);
            int iconHeight = icon.Width == 0 ? iconWidth : iconWidth * icon.Height / icon.Width;
            var iconRect = new Rectangle((width - iconWidth) / 2, (height - iconHeight) / 2, iconWidth, iconHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Rectangle border = iconRect;
                border.Inflate(iconBorderWidth, iconBorderWidth);
                g.FillRectangle(Brushes.White, border);
                g.DrawImage(icon, iconRect);
            }
            return bitmap;
        }

        private static Bitmap CreateImage(string content, int width, int height, bool margin, ErrorCorrectionLevel level)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = margin ? 4 : 0,
                    CharacterSet = "UTF-8",
                    ErrorCorrection = level
                }
            };
            return writer.Write(content ?? string.Empty);
        }
    }
}
