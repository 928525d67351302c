/*
 * Declares five attached dependency properties that describe a drop shadow (color, blur radius,
 * direction, depth and opacity), which XAML can set on any DependencyObject. Each property pairs a
 * static registration with a static Get/Set. The Get/Set methods read or write the value stored on
 * the target object itself, so the class keeps no state of its own. The values are only stored
 * here: nothing in this class draws a shadow, and no validation or coercion limits their ranges.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ContentControlOptions : ControlOptions
    {
        /// <summary>
        /// The default is default(Color), whose alpha, red, green and blue channels are all zero,
        /// so an unset shadow color reads back as fully transparent black.
        /// </summary>
        public static readonly DependencyProperty ShadowColorProperty =
            DependencyProperty.RegisterAttached("ShadowColor",
                                                typeof(Color),
                                                typeof(ContentControlOptions),
                                                new PropertyMetadata(default(Color)));

        /// <summary>
        /// The cast unboxes the stored object to Color. It holds because the property is registered
        /// with type Color, and WPF rejects values of any other type in SetValue.
        /// </summary>
        public static Color GetShadowColor(DependencyObject obj)
        {
            return (Color)obj.GetValue(ShadowColorProperty);
        }

        public static void SetShadowColor(DependencyObject obj, Color value)
        {
            obj.SetValue(ShadowColorProperty, value);
        }

        /// <summary>
        /// No validate or coerce callback is registered, so a negative or NaN radius is stored
        /// exactly as given.
        /// </summary>
        public static readonly DependencyProperty ShadowBlurRadiusProperty =
            DependencyProperty.RegisterAttached("ShadowBlurRadius",
                                                typeof(double),
                                                typeof(ContentControlOptions),
                                                new PropertyMetadata(default(double)));

        public static double GetShadowBlurRadius(DependencyObject obj)
        {
            return (double)obj.GetValue(ShadowBlurRadiusProperty);
        }

        public static void SetShadowBlurRadius(DependencyObject obj, double value)
        {
            obj.SetValue(ShadowBlurRadiusProperty, value);
        }

        public static readonly DependencyProperty ShadowDirectionProperty =
            DependencyProperty.RegisterAttached("ShadowDirection",
                                                typeof(double),
                                                typeof(ContentControlOptions),
                                                new PropertyMetadata(default(double)));

        public static double GetShadowDirection(DependencyObject obj)
        {
            return (double)obj.GetValue(ShadowDirectionProperty);
        }

        public static void SetShadowDirection(DependencyObject obj, double value)
        {
            obj.SetValue(ShadowDirectionProperty, value);
        }

        public static readonly DependencyProperty ShadowDepthProperty =
            DependencyProperty.RegisterAttached("ShadowDepth",
                                                typeof(double),
                                                typeof(ContentControlOptions),
                                                new PropertyMetadata(default(double)));

        public static double GetShadowDepth(DependencyObject obj)
        {
            return (double)obj.GetValue(ShadowDepthProperty);
        }

        public static void SetShadowDepth(DependencyObject obj, double value)
        {
            obj.SetValue(ShadowDepthProperty, value);
        }

        /// <summary>
        /// Unlike the other four shadow values, which default to zero, opacity defaults to fully
        /// opaque. The literal 1D keeps the boxed default a double, since registration rejects a
        /// default whose type differs from the property type.
        /// </summary>
        public static readonly DependencyProperty ShadowOpacityProperty =
            DependencyProperty.RegisterAttached("ShadowOpacity",
                                                typeof(double),
                                                typeof(ContentControlOptions),
                                                new PropertyMetadata(1D));

        public static double GetShadowOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(ShadowOpacityProperty);
        }

        public static void SetShadowOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(ShadowOpacityProperty, value);
        }
    }
}
