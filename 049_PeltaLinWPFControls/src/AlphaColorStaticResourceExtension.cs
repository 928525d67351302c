/*
 * Static-resource counterpart of the alpha brush extension. It resolves the key once through
 * StaticResourceExtension and builds a SolidColorBrush with the same RGB and the configured alpha.
 * The brush is stored in AlphaColorBrushs, a process-wide dictionary that
 * AlphaColorDynamicResourceExtension also reads and writes. The TypeConverter attribute lets the
 * extension be serialized through its (byte, string) constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    [MarkupExtensionReturnType(typeof(object))]
    [TypeConverter(typeof(AlphaColorStaticResourceExtensionConverter))]
    public class AlphaColorStaticResourceExtension : MarkupExtension
    {
        public AlphaColorStaticResourceExtension()
        {
        }

        public AlphaColorStaticResourceExtension(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public AlphaColorStaticResourceExtension(byte alpha, string resourceKey)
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
        /// The cache is checked before the resource is resolved, so once a key like "64Primary" is
        /// cached, the serviceProvider is not consulted again for it.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            //内存缓存颜色
            var key = Alpha + ResourceKey.ToString();
            if (AlphaColorBrushs.TryGetValue(key, out var resultBrush))
            {
                return resultBrush;
            }

            var baseColorObj = new StaticResourceExtension(ResourceKey).ProvideValue(serviceProvider);
            // Only a SolidColorBrush has a single color whose RGB can be reused. Gradient brushes,
            // Color values and other objects skip the cache.
            var baseColorBrush = baseColorObj as SolidColorBrush;
            if (baseColorBrush != null)
            {
                var result = new SolidColorBrush(Color.FromArgb(Alpha, baseColorBrush.Color.R, baseColorBrush.Color.G, baseColorBrush.Color.B));
                AlphaColorBrushs[key] = result;
                return result;
            }

            // Non-brush resources are returned as the lookup produced them, with Alpha ignored.
            return baseColorObj;

        }

        //缓存
        internal static Dictionary<string, SolidColorBrush> AlphaColorBrushs = new Dictionary<string, SolidColorBrush>();
    }
}
