/*
 * Markup extension that returns a SolidColorBrush with the RGB of a brush resource and the alpha
 * given in XAML. It first tries the cache, then resolves the key through a
 * DynamicResourceExtension, and falls back to Application.Current.TryFindResource. It shares the
 * static AlphaColorBrushs cache owned by AlphaColorStaticResourceExtension, so a brush built by
 * either extension for the same alpha and key is reused by both. If no SolidColorBrush is found,
 * whatever the dynamic lookup returned is passed through unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    [MarkupExtensionReturnType(typeof(object))]
    [TypeConverter(typeof(AlphaColorDynamicResourceExtensionConverter))]
    public class AlphaColorDynamicResourceExtension : MarkupExtension
    {
        public AlphaColorDynamicResourceExtension()
        {
        }

        public AlphaColorDynamicResourceExtension(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public AlphaColorDynamicResourceExtension(byte alpha, string resourceKey)
        {
            Alpha = alpha;
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// Alpha值
        /// </summary>
        [ConstructorArgument("alpha")]
        public byte Alpha { get; set; }

        /// <summary>
        /// 资源关键字
        /// </summary>
        [ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        /// <summary>
        /// The cache key is the alpha's decimal text followed by the key's text, so alpha 128 and
        /// key "Primary" give "128Primary". ResourceKey must be non-null because ToString is called
        /// on it.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            //内存缓存颜色
            var key = Alpha + ResourceKey.ToString();
            if (AlphaColorStaticResourceExtension.AlphaColorBrushs.TryGetValue(key, out var resultBrush))
            {
                return resultBrush;
            }

            // The dynamic lookup's result is used directly if it is already a SolidColorBrush.
            // Otherwise the application resources are searched by the same key.
            var baseColorObj = new DynamicResourceExtension(ResourceKey).ProvideValue(serviceProvider);

            var baseColorBrush = (baseColorObj as SolidColorBrush) ?? (Application.Current?.TryFindResource(ResourceKey) as SolidColorBrush);
            if (baseColorBrush != null)
            {
                // Only R, G and B come from the resource, and Alpha replaces its own alpha: Alpha
                // 64 on #FF336699 gives #40336699. A cached brush keeps this color even if the
                // resource changes later.
                var result = new SolidColorBrush(Color.FromArgb(Alpha, baseColorBrush.Color.R, baseColorBrush.Color.G, baseColorBrush.Color.B));
                AlphaColorStaticResourceExtension.AlphaColorBrushs[key] = result;
                return result;
            }

            return baseColorObj;
        }
    }
}
