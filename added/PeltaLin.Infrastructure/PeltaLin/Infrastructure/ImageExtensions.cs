using System.Drawing;
using System.Windows.Media.Imaging;

namespace PeltaLin.Infrastructure
{
    public static class ImageExtensions
    {
        /// <summary>
        /// The bitmap as a frozen WPF image, as CommonResourceManager.ConvertBitmapToBitmapImage.
        /// </summary>
        public static BitmapImage ConvertBitmapToBitmapImage(this Bitmap bitmap)
        {
            return CommonResourceManager.ConvertBitmapToBitmapImage(bitmap);
        }
    }
}
