/*
 * Markup extension that composites the OverlayColor brush resource over the BottomColor brush
 * resource with source-over alpha blending. The result is a single SolidColorBrush. Both keys are
 * resolved as static resources, and results are cached in this class's own static dictionary,
 * keyed by the concatenated key texts. If either resource is not a SolidColorBrush, the resolved
 * base brush is returned instead, or null if there is none.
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
    [TypeConverter(typeof(InnerBorderColorExtensionConverter))]
    [MarkupExtensionReturnType(typeof(object))]
    public class InnerBorderColorExtensionConverter : MarkupExtension
    {
        /// <summary>
        /// 底色
        /// </summary>
        [ConstructorArgument("bottomColor")]
        public object BottomColor { get; set; }

        /// <summary>
        /// 叠加颜色
        /// </summary>
        [ConstructorArgument("overlayColor")]
        public object OverlayColor { get; set; }

        /// <summary>
        /// OverlayColor must be non-null because ToString is called on it. A cache hit skips both
        /// resource lookups.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            //内存缓存颜色
            var key = BottomColor + OverlayColor.ToString();
            if (AlphaColorBrushs.TryGetValue(key, out var resultBrush))
            {
                return resultBrush;
            }

            //为底色
            var baseColorObj = new StaticResourceExtension(BottomColor).ProvideValue(serviceProvider);
            var baseColorBrush = baseColorObj as SolidColorBrush;
            var overlayColorObj = new StaticResourceExtension(OverlayColor).ProvideValue(serviceProvider);
            var overlayColorBrush = overlayColorObj as SolidColorBrush;
            if (baseColorBrush != null && overlayColorBrush != null)
            {
                var baseColor = baseColorBrush.Color;
                var overlayColor = overlayColorBrush.Color;
                var a1 = baseColor.A / 255.0f;
                var a2 = overlayColor.A / 255.0f;
                // The composite alpha is a1 + a2 − a1·a2. An opaque base (a1 = 1) gives 1 whatever
                // the overlay, and two half-transparent colors give 0.5 + 0.5 − 0.25 = 0.75.
                var as1 = a1 + a2 - a1 * a2;
                var c1 = baseColor.R / 255.0f;
                var c2 = overlayColor.R / 255.0f;
                // Each of R, G and B is blended independently with the same alphas, using channels
                // scaled to 0–1.
                var rc = ColorCalculateBlend(a1, a2, c1, c2);
                var c11 = baseColor.G / 255.0f;
                var c21 = overlayColor.G / 255.0f;
                var gc = ColorCalculateBlend(a1, a2, c11, c21);
                var c12 = baseColor.B / 255.0f;
                var c22 = overlayColor.B / 255.0f;
                var bc = ColorCalculateBlend(a1, a2, c12, c22);
                // The byte casts truncate, so an alpha of 0.75 becomes 191 (191.25 truncated), not
                // 192.
                var result = new SolidColorBrush(Color.FromArgb((byte)(as1 * 255),
                    (byte)(rc * 255),
                    (byte)(gc * 255),
                    (byte)(bc * 255)));
                AlphaColorBrushs[key] = result;
                return result;
            }

            // Unlike the alpha extensions, this returns the base brush cast, so a non-brush base
            // resource yields null.
            return baseColorBrush;
        }

        private float ColorCalculateBlend(float a1, float a2, float c1, float c2)
        {
            // Source-over blending: the premultiplied base times (1 − a2) plus the premultiplied
            // overlay, divided by the composite alpha. For example, opaque red under a
            // half-transparent black overlay gives (1·1·0.5 + 0)/1 = 0.5 red.
            return (c1 * a1 * (1 - a2) + c2 * a2) / (a1 + a2 - a1 * a2);
        }

        //缓存
        internal static Dictionary<string, SolidColorBrush> AlphaColorBrushs = new Dictionary<string, SolidColorBrush>();
    }
}
