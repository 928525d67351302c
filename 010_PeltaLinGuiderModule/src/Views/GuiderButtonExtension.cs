/*
 * Defines a WPF attached string property named Status that can be set from XAML on any
 * DependencyObject; its default is an empty string.
 */
using System.Windows;

namespace PeltaLin.GuiderModule.Views
{
    public class GuiderButtonExtension : DependencyObject
    {
        public static readonly DependencyProperty StatusProperty = DependencyProperty.RegisterAttached("Status", typeof(string), typeof(GuiderButtonExtension), new PropertyMetadata(string.Empty));
        /// <summary>
        /// SetStatus and GetStatus follow the attached-property naming convention that XAML uses to
        /// resolve Status.
        /// </summary>
        public static void SetStatus(DependencyObject element, string value)
        {
            element.SetValue(StatusProperty, value);
        }
        public static string GetStatus(DependencyObject element)
        {
            return (string)element.GetValue(StatusProperty);
        }
    }
}
