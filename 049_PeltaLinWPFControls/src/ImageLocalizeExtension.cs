/*
 * Markup extension that picks an image through localization. Key is passed to
 * LocalizeExtensions.Localize, and DefaultPath is used when the key comes back unchanged. The path
 * is first offered to CommonResourceManager.Current. If that yields nothing, it is loaded as a
 * BitmapImage from a pack URI with cache-if-available policy.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net.Cache;
using PeltaLin.Infrastructure;

namespace PeltaLin.WPFControls
{
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class ImageLocalizeExtension : MarkupExtension
    {
        /// <summary>
        /// 钥匙
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 默认路径
        /// </summary>
        public string DefaultPath { get; set; }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            var value = LocalizeExtensions.Localize(Key);
            // Localize returning the key itself is treated as "no translation". DefaultPath
            // replaces it only when DefaultPath is set.
            if (value == Key && !string.IsNullOrEmpty(DefaultPath))
            {
                value = DefaultPath;
            }

            // An empty result from both lookups yields no image rather than an invalid URI.
            if (string.IsNullOrEmpty(value))
                return null;

            var bitmapImage = CommonResourceManager.Current.GetImageSource(value);
            if (bitmapImage != null)
            {
                return bitmapImage;
            }
            else
            {
                if (!value.StartsWith("pack://application"))
                {
                    value = "pack://application:,,,/PeltaLin.Resources;component/" + value.TrimStart('/');
                }
                return new BitmapImage(new Uri(value), new RequestCachePolicy(RequestCacheLevel.CacheIfAvailable));
            }

        }
    }
}
