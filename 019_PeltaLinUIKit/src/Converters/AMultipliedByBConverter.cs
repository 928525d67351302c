/*
 * Multiplies or divides a bound number for WPF bindings. AMultipliedByBConverter brings a value
 * and the converter parameter to a shared numeric type and multiplies them through dynamic
 * dispatch, so the result type follows the operands. DividedByTwoConverter divides by a divisor
 * read from the parameter, which defaults to 2, and keeps the input's numeric type for the common
 * primitives. Its ConvertBack multiplies by the same divisor. Failures come back as
 * DependencyProperty.UnsetValue instead of an exception, so a bad binding falls back without
 * breaking the UI. All are logged through Logger.ErrorAsync except in the divider's reverse path.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 转换，使a乘以b。用法 Value={xxx:Binding A,Converter={ xxx:AMultipliedByBConverter},ConverterParameter= {Binding b}}
    /// </summary>
    public class AMultipliedByBConverter : IValueConverter
    {
        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every failure below, including the two null-argument throws, lands in the catch, is
            // logged and becomes UnsetValue. The throws only decide what gets logged.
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
                // This is checked after the null tests, so an unset source value passes through
                // unset without being logged.
                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }
                // A decimal on either side makes both sides decimal, because dynamic has no
                // decimal*double operator. For example, value 2.5m with parameter 4 (int) parses
                // "4" to 4m and returns 10.0m. decimal.Parse here uses the current culture.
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
                    // Without a decimal, only strings are parsed to double and numeric types keep
                    // their own type. So int 3 times int 4 gives int 12, while int 3 times "1.5"
                    // gives double 4.5.
                    if (value is string)
                    {
                        value = double.Parse(value.ToString());
                    }
                    if (parameter is string)
                    {
                        parameter = double.Parse(parameter.ToString());
                    }
                }
                // The operator is bound at runtime. Operand types with no * operator, such as
                // bool, throw a binder exception that the catch turns into UnsetValue.
                dynamic a = value;
                dynamic b = parameter;
                return a * b;
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
                return DependencyProperty.UnsetValue;
            }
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

    /// <summary>
    /// 数字除以二
    /// </summary>
    public class DividedByTwoConverter : IValueConverter
    {
        /// <summary>
        /// 数字除以二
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
                // 处理特殊值情况
                if (value == null || value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // 解析除数参数，默认为2
                double divisor = 2.0; // 默认除以2
                // double.TryParse writes 0 to divisor when it fails, so the fallback has to reset
                // it to 2; a parameter of "abc" still halves the value. Parsing uses the current
                // culture.
                if (parameter != null)
                {
                    // 尝试从参数中解析除数
                    if (!double.TryParse(parameter.ToString(), out divisor))
                    {
                        // 参数解析失败时使用默认值
                        divisor = 2.0;
                    }
                }

                // 避免除以零
                if (Math.Abs(divisor) < double.Epsilon)
                {
                    // Only an exact zero divisor, positive or negative, is smaller than
                    // double.Epsilon, and it yields UnsetValue instead of an infinity.
                    return DependencyProperty.UnsetValue;
                }

                // 根据输入值类型进行处理
                if (value is double d)
                {
                    return d / divisor;
                }

                // int and long are divided as double, so 7 with no parameter gives 3.5, not 3.
                if (value is int)
                {
                    return (int)value / divisor;
                }

                if (value is decimal)
                {
                    // Decimal input stays decimal. A divisor outside decimal's range makes this
                    // cast throw, and the outer catch logs it.
                    return (decimal)value / (decimal)divisor;
                }

                if (value is float)
                {
                    // Float input stays float, so 5f with the default divisor gives 2.5f.
                    return (float)value / (float)divisor;
                }

                if (value is long)
                {
                    return (long)value / divisor;
                }

                // 尝试将其他类型转换为double再处理
                if (value is string)
                {
                    if (double.TryParse((string)value, out double parsedValue))
                    {
                        return parsedValue / divisor;
                    }
                }

                // 尝试将对象转换为double再处理
                try
                {
                    double doubleValue = System.Convert.ToDouble(value);
                    return doubleValue / divisor;
                }
                catch
                {
                    // 转换失败，返回不可用值
                    return DependencyProperty.UnsetValue;
                }
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// 反向转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null || value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // 解析除数参数，默认为2
                double divisor = 2.0; // 默认除以2
                if (parameter != null)
                {
                    // 尝试从参数中解析除数
                    if (!double.TryParse(parameter.ToString(), out divisor))
                    {
                        // 参数解析失败时使用默认值
                        divisor = 2.0;
                    }
                }

                if (value is double)
                {
                    // The reverse always returns a double and needs no zero check, because it
                    // multiplies. For example, 3.5 with no parameter gives 7.0.
                    return (double)value * divisor;
                }

                double doubleValue;
                try
                {
                    doubleValue = System.Convert.ToDouble(value);
                    return doubleValue * divisor;
                }
                catch
                {
                    return DependencyProperty.UnsetValue;
                }
            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }
        }

    }

}
