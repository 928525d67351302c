/*
 * Converts images between GDI+ Bitmap and WPF BitmapSource by copying raw pixel rows. One lookup
 * table maps each supported GDI pixel format to a WPF format, and back. GetBitmapSource locks the
 * Bitmap's bits and writes them into a frozen WriteableBitmap; indexed formats carry the Bitmap's
 * own palette. GetBitmap does the reverse and computes a GDI-aligned stride itself. Any format
 * missing from the table makes either direction throw ArgumentOutOfRangeException.
 * SafeHBitmapHandle wraps a GDI bitmap handle that is freed with DeleteObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Drawing.Imaging;

namespace PosTouch.ViewModels.Common
{
    /// <summary>
    /// 图像处理类
    /// </summary>
    public class ImageHelper
    {
        /// <summary>
        /// Bitmap和BitmapSource像素格式对照字典表
        /// </summary>
        private static readonly Dictionary<System.Drawing.Imaging.PixelFormat, System.Windows.Media.PixelFormat> PixelFormatTranslator = 
            new System.Collections.Generic.Dictionary<System.Drawing.Imaging.PixelFormat, System.Windows.Media.PixelFormat>
            { 
            { System.Drawing.Imaging.PixelFormat.Format32bppPArgb, System.Windows.Media.PixelFormats.Pbgra32 }, 
            { System.Drawing.Imaging.PixelFormat.Format32bppArgb, System.Windows.Media.PixelFormats.Bgra32 }, 
            { System.Drawing.Imaging.PixelFormat.Format24bppRgb, System.Windows.Media.PixelFormats.Bgr24 }, 
            { System.Drawing.Imaging.PixelFormat.Format32bppRgb, System.Windows.Media.PixelFormats.Bgr32 }, 
            { System.Drawing.Imaging.PixelFormat.Format16bppRgb555, System.Windows.Media.PixelFormats.Bgr555 }, 
            { System.Drawing.Imaging.PixelFormat.Format16bppRgb565, System.Windows.Media.PixelFormats.Bgr565 }, 
            { System.Drawing.Imaging.PixelFormat.Format1bppIndexed, System.Windows.Media.PixelFormats.Indexed1 }, 
            { System.Drawing.Imaging.PixelFormat.Format4bppIndexed, System.Windows.Media.PixelFormats.Indexed4 }, 
            { System.Drawing.Imaging.PixelFormat.Format8bppIndexed, System.Windows.Media.PixelFormats.Indexed8 }, 
            { System.Drawing.Imaging.PixelFormat.Format16bppGrayScale, System.Windows.Media.PixelFormats.Gray16 }, 
            { System.Drawing.Imaging.PixelFormat.Format48bppRgb, System.Windows.Media.PixelFormats.Rgb48 }, 
            { System.Drawing.Imaging.PixelFormat.Format64bppPArgb, System.Windows.Media.PixelFormats.Prgba64 }, 
            { System.Drawing.Imaging.PixelFormat.Format64bppArgb, System.Windows.Media.PixelFormats.Rgba64 }
            };

        /// <summary>
        /// Bitmap像素格式转换为BitmapSource像素格式
        /// </summary>
        /// <param name="bitmapPixelFormat"></param>
        /// <returns></returns>
        private static System.Windows.Media.PixelFormat GetBitmapSourcePixelFormat(System.Drawing.Imaging.PixelFormat bitmapPixelFormat)
        {
            // Only the 13 formats in PixelFormatTranslator are accepted; any other format, such as
            // an indexed or 16bpp ARGB1555 Bitmap, throws here before any pixels are touched.
            if (!PixelFormatTranslator.ContainsKey(bitmapPixelFormat))
            {
                throw new System.ArgumentOutOfRangeException("bitmapPixelFormat", bitmapPixelFormat, "Unsupported pixel format.");
            }

            return PixelFormatTranslator[bitmapPixelFormat];
        }

        /// <summary>
        /// 获取BitmapSource调色板
        /// </summary>
        /// <param name="pixelFormat"></param>
        /// <returns></returns>
        private static System.Windows.Media.Imaging.BitmapPalette GetBitmapSourcePalette(System.Windows.Media.PixelFormat pixelFormat)
        {
            // Only the three indexed WPF formats get a palette, each with a fixed default. Every
            // other format returns null, which WriteableBitmap accepts for non-indexed formats.
            if (pixelFormat == System.Windows.Media.PixelFormats.Indexed1)
            {
                // BlackAndWhite Palette
                return System.Windows.Media.Imaging.BitmapPalettes.BlackAndWhite;
            }
            else if (pixelFormat == System.Windows.Media.PixelFormats.Indexed4)
            {
                // Gray16 Palette
                return System.Windows.Media.Imaging.BitmapPalettes.Gray16;
            }
            else if (pixelFormat == System.Windows.Media.PixelFormats.Indexed8)
            {
                // Gray256 Palette
                return System.Windows.Media.Imaging.BitmapPalettes.Gray256;
            }
            return null;
        }

        /// <summary>
        /// 获取一行的步长
        /// </summary>
        /// <param name="width"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        private static int GetStride(int width, System.Drawing.Imaging.PixelFormat format)
        {
            // Stride is the number of bytes needed to store one row/scanline (width returns the number of pixels per line)
            int bits = (((int)format) & 0xff00) >> 8;
            // bits is taken from the second byte of the PixelFormat value, which holds the bits
            // per pixel. The result rounds width*bits up to whole 32-bit words: width 10 at 24 bpp
            // gives (240+31)/32 = 8 words, so 32 bytes per row.
            int bytesPerPixel = (bits + 7) / 8;

            // 4-byte allign for GDI
            return 4 * (((width * bits) + 31) / 32);
        }

        #region Bitmap to BitmapSource

        /// <summary>
        /// 获取Bitmap自身调色板
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapPalette GetBitmapOwnPalette(System.Drawing.Bitmap bitmap, System.Windows.Media.PixelFormat format)
        {
            // A null result here means the format is not indexed, so the Bitmap's palette is never
            // read for those formats.
            System.Windows.Media.Imaging.BitmapPalette palette = GetBitmapSourcePalette(format);
            if (palette == null) return null;
            System.Drawing.Color[] entries = bitmap.Palette.Entries;
            // With an indexed format but no palette entries, the fixed default palette for that
            // format is used instead.
            if (entries.Length == 0) return palette;
            return new System.Windows.Media.Imaging.BitmapPalette(
                entries.Select(c => System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B)).ToList());
        }

        /// <summary>
        /// BitmapSource像素格式转换为Bitmap像素格式
        /// </summary>
        /// <param name="bitmapSourcePixelFormat"></param>
        /// <returns></returns>
        private static System.Drawing.Imaging.PixelFormat GetBitmapPixelFormat(System.Windows.Media.PixelFormat bitmapSourcePixelFormat)
        {
            if (!PixelFormatTranslator.ContainsValue(bitmapSourcePixelFormat))
            {
                throw new System.ArgumentOutOfRangeException("bitmapSourcePixelFormat", bitmapSourcePixelFormat, "Unsupported pixel format.");
            }

            // Single finds exactly one key, because every value in the table is distinct. The
            // ContainsValue check above makes the unsupported case throw
            // ArgumentOutOfRangeException rather than InvalidOperationException.
            return PixelFormatTranslator.Single(kv => kv.Value == bitmapSourcePixelFormat).Key;
        }

        /// <summary>
        /// 将Bitmap转化为BitmapSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapSource GetBitmapSource(System.Drawing.Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            System.Windows.Media.PixelFormat format = ImageHelper.GetBitmapSourcePixelFormat(bitmap.PixelFormat);
            System.Drawing.Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // The stride comes from the locked data rather than GetStride, so any row padding GDI+
            // applied is copied as is. The buffer size passed to WritePixels is height*stride
            // bytes.
            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = bitmapData.Stride;


            System.Windows.Media.Imaging.WriteableBitmap bitmapSource = 
                new System.Windows.Media.Imaging.WriteableBitmap(bitmap.Width, bitmap.Height, 96, 96, format, GetBitmapOwnPalette(bitmap, format));

            bitmapSource.WritePixels(new Int32Rect(0, 0, width, height), bitmapData.Scan0, height * stride, stride);
            bitmap.UnlockBits(bitmapData);
            // Freezing makes the result read-only and usable from threads other than the one that
            // created it.
            bitmapSource.Freeze();
            return bitmapSource;
        }

        #endregion

        #region BitmapSource to Bitmap

        /// <summary>
        /// 将BitmapSource转化为Bitmap
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap GetBitmap(System.Windows.Media.Imaging.BitmapSource bitmapSource)
        {
            // A null source gives a null Bitmap. A source whose format is not in the table throws
            // on the next line.
            if (null == bitmapSource) return null;
            int width = bitmapSource.PixelWidth;
            int height = bitmapSource.PixelHeight;
            System.Drawing.Imaging.PixelFormat format = ImageHelper.GetBitmapPixelFormat(bitmapSource.Format);

            int stride = GetStride(width, format);
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, format);

            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), 
                System.Drawing.Imaging.ImageLockMode.ReadWrite, format);
            // CopyPixels writes straight into the locked Bitmap memory. It uses the computed
            // 4-byte-aligned stride, which matches the row layout GDI+ uses for a new Bitmap.
            bitmapSource.CopyPixels(new Int32Rect(0, 0, width, height), bitmapData.Scan0, height * stride, stride);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        #endregion
    }

    /// <summary>
    /// Owns a GDI bitmap handle when ownsHandle is true, and frees it through DeleteObject when the
    /// SafeHandle is released.
    /// </summary>
    public class SafeHBitmapHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private static object asyncState = new object();
        /// <summary>
        /// Both fields are static, so the release count is shared by all handles and guarded by
        /// asyncState.
        /// </summary>
        private static int count = 0;

        [DllImport("gdi32.dll")]
        public static extern int DeleteObject(IntPtr hObject);

        [System.Security.SecurityCritical]
        public SafeHBitmapHandle(IntPtr preexistingHandle, bool ownsHandle)
            : base(ownsHandle)
        {
            SetHandle(preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            // DeleteObject returns nonzero on success. Releasing is reported as successful only if
            // the result is positive.
            var flag = DeleteObject(handle) > 0;
            lock (asyncState)
            {
                count++;
                // On every 120th release across all instances, a forced generation-0 collection
                // runs and the counter restarts at zero.
                if (count == 120)
                {
                    GC.Collect(0, GCCollectionMode.Forced);
                    count = 0;
                }
            }
            return flag;
        }

        public IntPtr GetHandle()
        {
            return this.handle;
        }
    }
}
