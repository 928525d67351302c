/*
 * Holds one carousel item's source and prepares it on a background task. Image sources are decoded
 * into a frozen BitmapImage kept in Bitmap, while Gif and Video sources only copy SourceUri into
 * GifUri or VideoUri. Load wraps TryLoad and assigns the result once that task ends.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace PeltaLin.UIKit.Controls
{
    public class RotatingCarouselSource
    {
        public Uri SourceUri { get; set; }
        public RotatingCarouselSourceType SourceType { get; set; }
        public BitmapImage Bitmap { get; set; }
        public Uri GifUri { get; set; }
        public Uri VideoUri { get; set; }

        public Task Load(int width, int height)
        {
            return TryLoad(width, height).ContinueWith(x =>
            {
                // A faulted or cancelled task leaves Bitmap unchanged, but a null result
                // overwrites it with null. That result comes from a missing URI, a Gif or Video
                // source, or a decode error.
                if (x.IsFaulted || x.IsCanceled) return;
                Bitmap = x.Result;
            });
        }

        private Task<BitmapImage> TryLoad(int width, int height)
        {
            return Task.Factory.StartNew(() =>
            {
                if (SourceUri == null) return null;
                else if (SourceType == RotatingCarouselSourceType.Gif)
                {
                    GifUri = SourceUri;
                    return null;
                }
                else if (SourceType == RotatingCarouselSourceType.Video)
                {
                    VideoUri = SourceUri;
                    return null;
                }
                try
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = SourceUri;
                    // OnLoad reads the whole image during EndInit, and Freeze lets the bitmap
                    // built on this worker thread be used from the UI thread.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    // Only the width is set, so the decoder keeps the aspect ratio. For example,
                    // width 400 on a 1600x900 image decodes to 400x225.
                    bitmap.DecodePixelWidth = width;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    return bitmap;
                }
                catch (Exception e)
                {
                    // The error is logged and turned into null, so a bad image does not fault the
                    // task.
                    Logger.ErrorAsync("RotatingCarousel.TryLoad:", e);
                    return null;
                }
            });
        }
    }
}
