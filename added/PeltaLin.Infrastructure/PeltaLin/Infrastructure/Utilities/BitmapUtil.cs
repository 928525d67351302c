using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PeltaLin.Infrastructure.Utilities
{
    /// <summary>
    /// Cutting and encoding of camera pictures (face detection).
    /// </summary>
    public static class BitmapUtil
    {
        /// <summary>
        /// The picture as base64 JPEG; null when there is no picture.
        /// </summary>
        public static string BitmapToBase64(Image image)
        {
            if (image == null)
            {
                return null;
            }
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// The width x height area in the middle of the picture (the detection area); a size
        /// larger than the picture is cut to the picture.
        /// </summary>
        public static Bitmap CaptureBitmap(Image source, int width, int height)
        {
            if (source == null)
            {
                return null;
            }
            width = Math.Min(width, source.Width);
            height = Math.Min(height, source.Height);
            return CaptureBitmap(source, new Rectangle((source.Width - width) / 2, (source.Height - height) / 2, width, height));
        }

        /// <summary>
        /// The area rect of the picture, of rect's size; parts of rect outside the picture stay
        /// transparent.
        /// </summary>
        public static Bitmap CaptureBitmap(Image source, Rectangle rect)
        {
            if (source == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }
            var result = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(source, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
            }
            return result;
        }

        /// <summary>
        /// The picture cut to a circle (for showing a face): a square of the shorter side, with
        /// the circle inset by margin pixels and transparent outside it.
        /// </summary>
        public static Bitmap CircleBitmap(Bitmap source, int margin)
        {
            if (source == null)
            {
                return null;
            }
            int side = Math.Min(source.Width, source.Height);
            var result = new Bitmap(side, side, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            using (var path = new GraphicsPath())
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                int diameter = Math.Max(1, side - 2 * margin);
                path.AddEllipse(margin, margin, diameter, diameter);
                graphics.SetClip(path);
                var from = new Rectangle((source.Width - side) / 2, (source.Height - side) / 2, side, side);
                graphics.DrawImage(source, new Rectangle(0, 0, side, side), from, GraphicsUnit.Pixel);
            }
            return result;
        }
    }
}
