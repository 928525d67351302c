/*
 * Defines two attached int properties, CheckBoxRadiusX and CheckBoxRadiusY, each defaulting to 0,
 * with static Get/Set accessors so XAML can attach them to any element. No change callbacks are
 * registered, so this class only stores the values.
 */
using System.Windows;

namespace PeltaLin.WPFControls
{
    public class CheckBoxExtension : DependencyObject
    {
        public static readonly DependencyProperty CheckBoxRadiusXProperty = DependencyProperty.RegisterAttached("CheckBoxRadiusX", typeof(int), typeof(CheckBoxExtension), new FrameworkPropertyMetadata(0));
        public static readonly DependencyProperty CheckBoxRadiusYProperty = DependencyProperty.RegisterAttached("CheckBoxRadiusY", typeof(int), typeof(CheckBoxExtension), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// The value is typed as object, so SetValue checks its type at run time, and a non-int
        /// value throws there rather than at compile time.
        /// </summary>
        public static void SetCheckBoxRadiusX(DependencyObject element, object value)
        {
            element.SetValue(CheckBoxRadiusXProperty, value);
        }

        public static int GetCheckBoxRadiusX(DependencyObject element)
        {
            return (int)element.GetValue(CheckBoxRadiusXProperty);
        }

        public static void SetCheckBoxRadiusY(DependencyObject element, object value)
        {
            element.SetValue(CheckBoxRadiusYProperty, value);
        }

        public static int GetCheckBoxRadiusY(DependencyObject element)
        {
            return (int)element.GetValue(CheckBoxRadiusYProperty);
        }
    }
}
