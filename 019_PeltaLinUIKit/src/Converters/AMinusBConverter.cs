/*
 * Subtracts the converter parameter from the bound value in a WPF binding and returns the
 * difference. If the value is DependencyProperty.UnsetValue, or any step throws, it returns
 * UnsetValue instead. Strings become double, unless either operand is already decimal, in which
 * case both are parsed to decimal; the minus operator is then chosen at runtime through dynamic.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// （a - b）---> c
    /// </summary>
    public class AMinusBConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The null checks below throw inside this try, so a null value or parameter is logged
            // and turned into UnsetValue rather than reaching the binding as an exception.
            try
            {
                // 参数检查
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (parameter == null)
                    throw new ArgumentNullException(nameof(parameter));
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;

                // 处理小数点
                if (value is decimal || parameter is decimal)
                {
                    // Under dynamic, decimal minus double has no operator and throws, so both
                    // sides are made decimal; e.g. value 5m with parameter "2.5" gives 2.5m.
                    if (!(value is decimal))
                        value = decimal.Parse(value.ToString());
                    if (!(parameter is decimal))
                        parameter = decimal.Parse(parameter.ToString());
                }
                else
                {
                    // Only strings are parsed; other types pass through, so value 10 (int) with
                    // parameter "3" gives 7.0 as a double.
                    if (value is string)
                        value = double.Parse(value.ToString());
                    if (parameter is string)
                        parameter = double.Parse(parameter.ToString());
                }

                dynamic a = value;
                dynamic b = parameter;
                // Operand types without a minus operator throw here and end in the catch.
                return a - b;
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
