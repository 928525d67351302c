using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converter
{
    /// <summary>
    /// true → Visible, anything else → Collapsed; Inverse swaps the two.
    /// </summary>
    public class SwitchToVisibilityConverter : IValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isOn = value is bool b && b;
            return isOn != Inverse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isVisible = value is Visibility visibility && visibility == Visibility.Visible;
            return isVisible != Inverse;
        }
    }
}
