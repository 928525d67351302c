/*
 * Tests a bound value for numeric equality with the converter parameter. A decimal on either side
 * makes both sides decimal; otherwise strings are parsed to double and numbers keep their types.
 * Errors are logged and yield DependencyProperty.UnsetValue.
 */
using PeltaLin.UIKit.Converters;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 数值转换 用法 Value={StaticResource resources value={Binding A,Converter={ xxx:NumberThanConverter},IsData=True}  }
    /// </summary>
    public class NumberThanConverter : IValueConverter
    {
        /// <summary>
        /// 数值转换 用法 Value={StaticResource resources value={Binding A,Converter={ xxx:NumberThanConverter},IsData=True}  }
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
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (parameter == null)
                {
                    throw new ArgumentNullException("parameter");
                }
                // Only non-null values get here, because a null value or parameter throws first
                // and ends in the logged unset return.
                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }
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
                    // Because strings become double, text is compared as a number. "5.0" against
                    // "5" compares 5.0 == 5.0 and returns true.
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
                // The runtime binder promotes mixed numbers before comparing, so int 5 against
                // parameter "5" (double 5.0) returns true. decimal.Parse likewise makes value
                // 1.50m equal to parameter "1.5".
                return a == b;
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
            }
            // This is reached only when the try block threw; a successful comparison returns a
            // bool above.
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
