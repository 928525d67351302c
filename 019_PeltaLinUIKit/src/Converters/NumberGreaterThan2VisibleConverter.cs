/*
 * Turns a bound number into Visible when it is strictly greater than the converter parameter, and
 * into Collapsed otherwise. Both inputs are brought to a common numeric type and compared through
 * dynamic dispatch, and any failure along the way is logged and turned into UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    public class NumberGreaterThan2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value or parameter throws into the catch below, so the binding receives
                // UnsetValue rather than an exception.
                if (value == null) 
                    throw new ArgumentNullException("value");
                if (parameter == null) 
                    throw new ArgumentNullException("parameter");
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                // If either side is decimal, the other is parsed from its text so both are
                // decimal. Otherwise only strings are parsed to double, using the current culture,
                // and other types are compared as they are. For example, value "3.5" and parameter
                // "2" give 3.5 > 2, so the result is Visible.
                if (value is decimal || parameter is decimal)
                {
                    if (!(value is decimal))
                        value = decimal.Parse(value.ToString());
                    if (!(parameter is decimal))
                        parameter = decimal.Parse(parameter.ToString());
                }
                else
                {
                    if(value is string)
                       value =  double.Parse(value.ToString());
                    if(parameter is string)
                        parameter = double.Parse(parameter.ToString());
                }
                if ((dynamic)value > (dynamic)parameter)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            catch(Exception ex)
            {
                Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
