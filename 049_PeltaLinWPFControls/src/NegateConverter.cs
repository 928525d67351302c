/*
 * Value converter that inverts booleans in both directions and passes non-boolean values,
 * including null, through unchanged.
 */
using System;
using System.Windows.Data;

namespace PeltaLin.WPFControls
{
    public class NegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool ? !(bool)value : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Negation is its own inverse, so writing back applies the same conversion.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
