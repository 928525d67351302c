using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// Negates a bool both ways; anything that is not a bool gives an unset value.
    /// </summary>
    public class ReverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
                return !b;
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
