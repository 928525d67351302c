/*
 * Resolves two resource keys through static resource lookup and builds a brush from them. Each key
 * may name either a SolidColorBrush, whose Color is taken, or a Color. Both colors are blended
 * when both resolve, a single resolved color is used unblended, and null is returned when neither
 * resolves. The new brush is handed to BlendedColorResourceDictionary.Instance.AddSolidColorBrush
 * with the keys that contributed, and that call's result becomes the markup value.
 */
using System;
using System.Windows.Markup;

using System.Windows;
using System.Windows.Media;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.MarkupExtensions
{
    [MarkupExtensionReturnType(typeof(SolidColorBrush))]
    public class BlendedColorBrushExtension : MarkupExtension
    {
        public string Color1ResourceKey { get; set; }
        public string Color2ResourceKey { get; set; }

        /// <summary>
        /// Both lookups use the same service provider, in order. A lookup that throws is rethrown
        /// unchanged, while a resource of any other type just leaves that color null.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Color? c1 = null;
            Color? c2 = null;
            try
            {
                StaticResourceExtension color1res = new StaticResourceExtension(Color1ResourceKey);
                object colorObj = color1res.ProvideValue(serviceProvider);
                if (colorObj is SolidColorBrush)
                    c1 = ((SolidColorBrush)colorObj).Color;
                else if (colorObj is Color)
                    c1 = (Color)colorObj;
            }
            catch (Exception)
            {
                //Mimic markup behavior
                throw;
            }
            try
            {
                StaticResourceExtension color2res = new StaticResourceExtension(Color2ResourceKey);
                var colorObj = color2res.ProvideValue(serviceProvider);
                if (colorObj is SolidColorBrush)
                    c2 = ((SolidColorBrush)colorObj).Color;
                else if (colorObj is Color)
                    c2 = (Color)colorObj;
            }
            catch (Exception)
            {
                //Mimic markup behavior
                throw;
            }
            // Example: if key 1 resolves to a Color and key 2 to some other type, only key 1 is
            // passed, along with an unblended brush.
            if (c1.HasValue && c2.HasValue)
                return BlendedColorResourceDictionary.Instance.AddSolidColorBrush(
                    new SolidColorBrush(ColorUtility.BlendColor(c1.Value, c2.Value)), Color1ResourceKey, Color2ResourceKey);
            else if (c1.HasValue)
                return BlendedColorResourceDictionary.Instance.AddSolidColorBrush(
                    new SolidColorBrush(c1.Value), Color1ResourceKey);
            else if (c2.HasValue)
                return BlendedColorResourceDictionary.Instance.AddSolidColorBrush(
                    new SolidColorBrush(c2.Value), Color2ResourceKey);
            else
                return null;
        }
    }
}
