/*
 * Formats a bound decimal weight as text with three decimals; the conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PeltaLin.ScaleManageModule.Views
{
    public class WeightTextConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "--.---";
            }
            var number = (decimal)value;
            if (number < 0)
            {
                return number.ToString("0.000");
            }
            // Non-negative values keep two integer digits: 1.5 shows "01.500", 12.3456 shows
            // "12.346"; a negative such as -1.5 shows "-1.500".
            return number.ToString("00.000");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
