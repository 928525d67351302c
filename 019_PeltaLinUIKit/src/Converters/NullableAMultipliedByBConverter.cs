/*
 * Multiplies the binding value by the converter parameter, using the same coercion as the addition
 * converter. A decimal on either side makes both sides decimal; otherwise strings become double
 * and the product is resolved at run time. A null value passes through as null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;



namespace PeltaLin.UIKit.Converters
{
    ///<exclude/>
    public class NullableAMultipliedByBConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // Unlike the addition converter, a null value returns null here, while a null
                // parameter still ends in UnsetValue.
                if (value == null)
                {
                    return null;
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
                    // The product of a decimal and any other built in numeric type will be a decimal.
                    if (!(value is decimal))
                    {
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
                // For example, value 4 with the parameter "0.5" gives 4 * 0.5 = 2.0 as a double. A
                // decimal product that overflows throws, and the catch returns UnsetValue.
                return actual * expected;
            }
            catch (Exception ex)
            {
                // Every failure is passed to Logger.ErrorAsync and turned into UnsetValue,
                // including parse errors and operators the runtime binder cannot resolve.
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
