/*
 * Converts pixel formats between System.Drawing.Imaging and WPF in both directions, and copies a
 * Bitmap's raw pixel memory into a byte array. Each conversion is a chain of equality checks tried
 * in order, so the first match wins and any format not listed throws NotSupportedException. The
 * byte copy locks the whole bitmap in its own pixel format, so the bytes keep that format's layout
 * and row padding.
 */
using System;

using System.Windows.Media;
using DrawingImaging = System.Drawing.Imaging;
using System.Drawing;


namespace PeltaLin.WPFControls
{
    public static class PixelFormatConverterExtensions
    {
        /// <summary>
        /// Maps System.Drawing formats to WPF ones; e.g. Format32bppPArgb gives Pbgra32, while a
        /// format not listed, such as Format16bppArgb1555, reaches the throw.
        /// </summary>
        public static PixelFormat Convert(this DrawingImaging.PixelFormat pixelFormat)
        {
            if (pixelFormat == DrawingImaging.PixelFormat.Format16bppGrayScale) return PixelFormats.Gray16;
            if (pixelFormat == DrawingImaging.PixelFormat.Format16bppRgb555) return PixelFormats.Bgr555;
            if (pixelFormat == DrawingImaging.PixelFormat.Format16bppRgb565) return PixelFormats.Bgr565;
            if (pixelFormat == DrawingImaging.PixelFormat.Indexed) return PixelFormats.Bgr101010;
            if (pixelFormat == DrawingImaging.PixelFormat.Format1bppIndexed) return PixelFormats.Indexed1;
            if (pixelFormat == DrawingImaging.PixelFormat.Format4bppIndexed) return PixelFormats.Indexed4;
            if (pixelFormat == DrawingImaging.PixelFormat.Format8bppIndexed) return PixelFormats.Indexed8;
            if (pixelFormat == DrawingImaging.PixelFormat.Format24bppRgb) return PixelFormats.Bgr24;
            // Converting one way and back does not always
            // return the starting format.
            if (pixelFormat == DrawingImaging.PixelFormat.Format32bppArgb) return PixelFormats.Bgra32;
            if (pixelFormat == DrawingImaging.PixelFormat.Format32bppPArgb) return PixelFormats.Pbgra32;
            if (pixelFormat == DrawingImaging.PixelFormat.Format32bppRgb) return PixelFormats.Bgr32;
            if (pixelFormat == DrawingImaging.PixelFormat.Format48bppRgb) return PixelFormats.Rgb48;
            if (pixelFormat == DrawingImaging.PixelFormat.Format64bppArgb) return PixelFormats.Prgba64;
            // Undefined and PixelFormats.Default correspond in both directions.
            if (pixelFormat == DrawingImaging.PixelFormat.Undefined) return PixelFormats.Default;
            throw new NotSupportedException("Convertion not supported with " + pixelFormat.ToString());
        }

        /// <summary>
        /// Maps WPF formats back to System.Drawing with the same ordered checks; a WPF format not
        /// listed, such as Gray8, throws.
        /// </summary>
        public static DrawingImaging.PixelFormat Convert(this PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormats.Gray16) return DrawingImaging.PixelFormat.Format16bppGrayScale;
            if (pixelFormat == PixelFormats.Bgr555) return DrawingImaging.PixelFormat.Format16bppRgb555;
            if (pixelFormat == PixelFormats.Bgr565) return DrawingImaging.PixelFormat.Format16bppRgb565;
            if (pixelFormat == PixelFormats.Bgr101010) return DrawingImaging.PixelFormat.Indexed;
            if (pixelFormat == PixelFormats.Indexed1) return DrawingImaging.PixelFormat.Format1bppIndexed;
            if (pixelFormat == PixelFormats.Indexed4) return DrawingImaging.PixelFormat.Format4bppIndexed;
            if (pixelFormat == PixelFormats.Indexed8) return DrawingImaging.PixelFormat.Format8bppIndexed;
            if (pixelFormat == PixelFormats.Bgr24) return DrawingImaging.PixelFormat.Format24bppRgb;
            if (pixelFormat == PixelFormats.Bgr32) return DrawingImaging.PixelFormat.Format32bppArgb;
            if (pixelFormat == PixelFormats.Bgra32) return DrawingImaging.PixelFormat.Format32bppArgb;
            if (pixelFormat == PixelFormats.Pbgra32) return DrawingImaging.PixelFormat.Format32bppPArgb;
            if (pixelFormat == PixelFormats.Bgr32) return DrawingImaging.PixelFormat.Format32bppRgb;
            if (pixelFormat == PixelFormats.Rgb48) return DrawingImaging.PixelFormat.Format48bppRgb;
            if (pixelFormat == PixelFormats.Prgba64) return DrawingImaging.PixelFormat.Format64bppArgb;
            if (pixelFormat == PixelFormats.Default) return DrawingImaging.PixelFormat.Undefined;
            throw new NotSupportedException("Convertion not supported with " + pixelFormat.ToString());
        }

        /// <summary>
        /// Returns true with the pixel bytes on success; any exception from locking, allocating or
        /// copying is caught and reported as false with a null buffer.
        /// </summary>
        public static bool GetBytesFromBitmap(this Bitmap Source, out byte[] buffer)
        {
            try
            {
                int w = Source.Width;
                int h = Source.Height;
                Rectangle rect = new Rectangle(0, 0, w, h);
                // The rectangle covers the whole image and the lock uses the bitmap's own format,
                // so no format conversion happens on the way out.
                var data = Source.LockBits(rect, DrawingImaging.ImageLockMode.ReadWrite, Source.PixelFormat);
                var ptr = data.Scan0;
                // The byte count is stride times height, so every row is copied whole,
                // including any padding at the end of each row.
                var bytes = data.Stride * h;
                // E.g. a 3-pixel-wide 24bpp row holds 9 bytes but GDI+ pads its stride to 12, so a
                // 2-row image copies 24 bytes.
                buffer = new byte[bytes];
                System.Runtime.InteropServices.Marshal.Copy(ptr, buffer, 0, bytes);
                // Unlocking releases the bitmap for further use once the bytes are in the managed
                // buffer.
                Source.UnlockBits(data);

                return true;
            }
            catch 
            {
                buffer = null;
                return false;
            }
        }

    }
}
