/*
 * Declares three attached properties for use in XAML: IsChecked (bool, default false),
 * BorderLineHeight (double, default 1.0) and Hint (string, default empty). Each has static Get and
 * Set accessors, which WPF uses when the property is set in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    /// <summary>
    /// Represents a ControlExtension properties
    /// </summary>
    public class ControlExtension : DependencyObject
    {
        /// <summary>
        /// Define IsChecked Attached property
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(ControlExtension), new PropertyMetadata(false));

        /// <summary>
        /// Sets the IsChecked
        /// </summary>
        /// <param name="element">DependencyObject instance</param>
        /// <param name="value">Specifies whether the ToggleButton is checked or not</param>
        public static void SetIsChecked(DependencyObject element, bool value)
        {
            element.SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Gets the IsChecked value
        /// </summary>
        /// <param name="element">DependencyObject instance</param>
        public static bool GetIsChecked(DependencyObject element)
        {
            // The cast cannot fail for unset elements, because the registered default is false.
            return (bool)element.GetValue(IsCheckedProperty);
        }

        /// <summary>
        /// An element without its own value reads 1.0.
        /// </summary>
        public static readonly DependencyProperty BorderLineHeightProperty = DependencyProperty.RegisterAttached("BorderLineHeight", typeof(double), typeof(ControlExtension), new FrameworkPropertyMetadata(1.0));

        public static void SetBorderLineHeight(DependencyObject element, double value)
        {
            element.SetValue(BorderLineHeightProperty, value);
        }
        public static double GetBorderLineHeight(DependencyObject element)
        {
            return (double)element.GetValue(BorderLineHeightProperty);
        }

        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached("Hint", typeof(string), typeof(ControlExtension), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Although the parameter is object, SetValue checks it against the registered string type,
        /// so a non-string value throws ArgumentException.
        /// </summary>
        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }

        public static string GetHint(DependencyObject element)
        {
            // An unset element returns string.Empty, not null.
            return (string)element.GetValue(HintProperty);
        }
    }
}
