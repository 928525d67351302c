/*
 * Compares a bound value with the converter parameter and returns whether the value is smaller.
 * Both sides are first brought to decimal or, for strings, to double. Errors are logged and fall
 * through to DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 数值小于转换 用法 Value={StaticResource resources value={Binding A,Converter={ xxx:NumberLessThanConverter},IsData=True}  }
    /// </summary>
    public class NumberLessThanConverter : IValueConverter
    {
        /// <summary>
        /// 数值小于转换 用法 Value={StaticResource resources value={Binding A,Converter={ xxx:NumberLessThanConverter},IsData=True}  }
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value or parameter throws into the catch below, which logs it and falls
                // through to the unset return.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (parameter == null)
                {
                    throw new ArgumentNullException("parameter");
                }
                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }
                // A decimal on either side makes both sides decimal, because dynamic has no
                // operator between decimal and double. For example, value 2.5m and parameter 3
                // compare 2.5m < 3m and return true.
                if (value is decimal || parameter is decimal)
                {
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
                    // Otherwise strings become double and numbers keep their types. For example,
                    // value 3 (int) with parameter "5" compares 3 < 5.0 and returns true.
                    if (value is string)
                    {
                        value = double.Parse(value.ToString());
                    }
                    if (parameter is string)
                    {
                        parameter = double.Parse(parameter.ToString());
                    }
                }
                dynamic a = value;
                dynamic b = parameter;
                // The operator is bound at runtime. Operands with no < operator throw a binder
                // exception, which is caught and logged.
                return a < b;
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
            }
            // This is reached only after a logged exception, because every successful path returns
            // earlier.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// 反向转换，不支持
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
