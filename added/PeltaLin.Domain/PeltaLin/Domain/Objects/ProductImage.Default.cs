using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PeltaLin.Domain.Objects
{
    public partial class ProductImage
    {
        private static ImageSource defaultImageSource;

        /// <summary>
        /// The picture shown for a product (or, with isComboGroup, a promotion combo group) that has
        /// none. No part holds or names the default pictures, so this is a plain generated one: a
        /// light-grey square, the same for products and combo groups in every industry version.
        /// Frozen, so any thread may use it.
        /// </summary>
        public static ImageSource GetDefaultImageSourceWithIndustryVersion(bool isComboGroup = false)
        {
            if (defaultImageSource == null)
            {
                const int size = 200;
                var pixels = new byte[size * size];
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = 0xE0;
                }
                var image = BitmapSource.Create(size, size, 96, 96, PixelFormats.Gray8, null, pixels, size);
                image.Freeze();
                defaultImageSource = image;
            }
            return defaultImageSource;
        }
    }
}
