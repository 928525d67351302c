/*
 * Supplies a brush from a resource key with its alpha channel replaced, for use as a XAML markup
 * extension. ProvideValue picks the alpha, looks in a static cache keyed by alpha and key text,
 * and on a miss resolves the key through StaticResourceExtension. A SolidColorBrush is rebuilt
 * with the new alpha and cached; any other resource is returned as it is.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    [Localizability(LocalizationCategory.NeverLocalize)]
    [TypeConverter(typeof(AlphaColorStaticResourceExtensionConverter))]
    [MarkupExtensionReturnType(typeof(object))]
    public class AlphaColorStaticResourceExtension : MarkupExtension
    {
        public AlphaColorStaticResourceExtension()
        {
        }

        /// <summary>
        /// Alpha keeps its default of 0 here unless set later, so without Alpha or FAlpha the brush
        /// comes out fully transparent.
        /// </summary>
        public AlphaColorStaticResourceExtension(String resourceKey)
        {
            this.ResourceKey = resourceKey;
        }

        public AlphaColorStaticResourceExtension(Byte alpha, String resourceKey)
        {
            this.Alpha = alpha;
            this.ResourceKey = resourceKey;
        }

        [ConstructorArgument("alpha")]
        public Byte Alpha { get; set; }

        public float? FAlpha { get; set; }

        [ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        /// <summary>
        /// Shared by all instances; the key is the alpha's decimal text followed by the key's text,
        /// e.g. alpha 128 and key Accent give "128Accent".
        /// </summary>
        internal static Dictionary<string, SolidColorBrush> AlphaColorBrushs = new Dictionary<string, SolidColorBrush>();
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // FAlpha only counts strictly between 0 and 1 and is truncated, e.g. 0.5 * 255 = 127.5
            // becomes 127; null, 0 or 1 leave Alpha as set.
            if (FAlpha > 0 && FAlpha < 1)
                Alpha = (byte)(FAlpha * 255);

            var key = Alpha.ToString() + ResourceKey.ToString();
            SolidColorBrush result;
            if (AlphaColorBrushs.TryGetValue(key, out result))
                return result;

            var resource = new StaticResourceExtension(ResourceKey).ProvideValue(serviceProvider);
            var originColor = resource as SolidColorBrush;
            if (originColor != null)
            {
                var c = originColor.Color;
                var newAlphaBrush = new SolidColorBrush(Color.FromArgb(Alpha, c.R, c.G, c.B));
                AlphaColorBrushs[key] = newAlphaBrush; 
                return newAlphaBrush;
            }
            return resource;
        }
    }
}
