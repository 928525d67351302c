/*
 * Returns whether the bound value is less than or equal to the converter parameter in a WPF
 * binding, as a boxed bool. Strings are parsed to double, unless either operand is decimal, in
 * which case both are parsed to decimal. The comparison is resolved at runtime through dynamic.
 * Unset input and any caught, logged exception yield DependencyProperty.UnsetValue rather than
 * false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 数字小于等于
    /// </summary>
    public class NumberLessThanOrEqualToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null value or parameter throws and is caught, so the binding receives UnsetValue,
            // not false.
            try
            {
                // 参数检查
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (parameter == null)
                    throw new ArgumentNullException(nameof(parameter));
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;

                // 小数点参数处理
                if (value is decimal || parameter is decimal)
                {
                    // Example: value 3 with parameter 2.5m becomes 3m against 2.5m, giving false.
                    if (!(value is decimal))
                        value = decimal.Parse(value.ToString());
                    if (!(parameter is decimal))
                        parameter = decimal.Parse(parameter.ToString());
                }
                else
                {
                    // Example: value "4" with parameter 4 (int) compares 4.0 with 4 and gives
                    // true.
                    if (value is string)
                        value = double.Parse(value.ToString());
                    if (parameter is string)
                        parameter = double.Parse(parameter.ToString());
                }

                dynamic a = value;
                dynamic b = parameter;
                // Operand types without a <= operator throw at runtime and end in the catch.
                return a <= b;
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
