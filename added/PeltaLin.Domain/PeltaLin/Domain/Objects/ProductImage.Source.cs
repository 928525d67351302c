using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PeltaLin.Domain.Objects
{
    public partial class ProductImage
    {
        /// <summary>
        /// The picture file at path, loaded whole (the file is not kept open); null when path is
        /// empty, the file is missing or it can't be decoded. isBig, cache and forCashRegister are accepted as the
        /// callers pass them; the picture is the same file either way.
        /// </summary>
        public static ImageSource GetProductImageSourceWithIndustryVersion(string path, bool isBig = false, bool cache = false, bool forCashRegister = false)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(Path.GetFullPath(path));
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
