/*
 * Declares two attached properties, CornerRadius defaulting to a uniform 2 and BorderLineHeight
 * defaulting to 1.0, with the static Get and Set pair XAML needs to read and write them on any
 * element. Neither has a change callback, so setting them triggers nothing in this class; they
 * only store values.
 */
using System.Windows;

namespace PeltaLin.WPFControls
{
    public class BorderExtension : DependencyObject
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(BorderExtension), new PropertyMetadata(new CornerRadius(2)));

        public static void SetCornerRadius(DependencyObject element, CornerRadius value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }

        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        public static readonly DependencyProperty BorderLineHeightProperty =
            DependencyProperty.RegisterAttached("BorderLineHeight", typeof(double), typeof(BorderExtension), new FrameworkPropertyMetadata(1.0d));

        public static void SetBorderLineHeight(DependencyObject element, double value)
        {
            element.SetValue(BorderLineHeightProperty, value);
        }

        public static double GetBorderLineHeight(DependencyObject element)
        {
            return (double)element.GetValue(BorderLineHeightProperty);
        }
    }
}
