/*
 * Adds the converter parameter to the binding value for one-way WPF bindings, and returns
 * UnsetValue whenever the inputs are missing or cannot be combined. If either side is decimal,
 * both sides become decimal. Otherwise only strings are parsed to double, and the addition is
 * resolved at run time from the resulting types.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;



namespace PeltaLin.UIKit.Converters
{
    ///<exclude/>
    public class APlusBConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // A null value or parameter throws only so that the catch below hands the binding
                // UnsetValue instead of an exception.
                if (value == null)
                {
                    throw new ArgumentNullException(@"value");
                }

                if (parameter == null)
                {
                    throw new ArgumentNullException(@"parameter");
                }

                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // We do our own conversion if either inputs are decimal
                if (value is decimal || parameter is decimal)
                {
                    // The sum of a decimal and any other built in numeric type will be a decimal.
                    if (!(value is decimal))
                    {
                        // The value goes through text parsing, so 1.5m plus the string "2" gives
                        // 3.5m. Text that is not a number throws and ends in UnsetValue.
                        value = decimal.Parse(value.ToString());
                    }

                    if (!(parameter is decimal))
                    {
                        parameter = decimal.Parse(parameter.ToString());
                    }
                }
                else
                {
                    // Need to always coerce string to double
                    if (value is string)
                    {
                        value = double.Parse(value.ToString());
                    }

                    if (parameter is string)
                    {
                        parameter = double.Parse(parameter.ToString());
                    }
                }

                dynamic actual = value;
                dynamic expected = parameter;
                // The runtime binder picks the operator, so int 3 plus the parameter "2.5" becomes
                // 3 + 2.5 = 5.5 as a double. Types with no + operator throw and are caught.
                return actual + expected;
            }
            catch (Exception ex)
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
