/*
 * Declares attached properties for a glow rectangle on a progress bar: its width and height as
 * doubles and its fill as a Brush, each with a static getter and setter over GetValue and
 * SetValue.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;
    using System.Windows.Media;

    public class ProgressBarOptions : ControlOptions
    {
        /// <summary>
        /// Both sizes default to NaN, meaning not set; compare with double.IsNaN, not ==.
        /// </summary>
        public static readonly DependencyProperty GlowRectWidthProperty = DependencyProperty.RegisterAttached("GlowRectWidth", typeof(double), typeof(ProgressBarOptions), new PropertyMetadata(double.NaN));
        public static double GetGlowRectWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(GlowRectWidthProperty);
        }
        public static void SetGlowRectWidth(DependencyObject obj, double value)
        {
            obj.SetValue(GlowRectWidthProperty, value);
        }

        public static readonly DependencyProperty GlowRectHeightProperty = DependencyProperty.RegisterAttached("GlowRectHeight", typeof(double), typeof(ProgressBarOptions), new PropertyMetadata(double.NaN));
        public static double GetGlowRectHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(GlowRectHeightProperty);
        }
        public static void SetGlowRectHeight(DependencyObject obj, double value)
        {
            obj.SetValue(GlowRectHeightProperty, value);
        }

        /// <summary>
        /// The default fill is Brushes.Transparent, a frozen brush, so an unset fill is
        /// transparent, and every unset element's getter returns that same metadata instance.
        /// </summary>
        public static readonly DependencyProperty GlowRectFillProperty = DependencyProperty.RegisterAttached("GlowRectFill", typeof(Brush), typeof(ProgressBarOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetGlowRectFill(DependencyObject obj)
        {
            return (Brush)obj.GetValue(GlowRectFillProperty);
        }
        public static void SetGlowRectFill(DependencyObject obj, Brush value)
        {
            obj.SetValue(GlowRectFillProperty, value);
        }
    }
}
