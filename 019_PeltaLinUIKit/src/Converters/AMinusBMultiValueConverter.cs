/*
 * Takes the first value of a WPF multi-binding and subtracts each later value from it in order, so
 * [10, 3, 2] gives 5. A single value comes back unchanged, and UnsetValue comes back when every
 * value is unset. If any value is decimal, every value is first re-parsed from its text as
 * decimal. Otherwise strings are parsed to double as the loop reaches them, and other values are
 * used as they are. Any exception is logged and yields DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 坐标相减计算
    /// </summary>
    public class AMinusBMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 参数检查
                if (values == null)
                    throw new ArgumentNullException(nameof(values));

                if (values.Length == 0)
                    throw new ArgumentException(nameof(values));

                // A lone value skips all parsing, so a string or UnsetValue is returned as it is.
                if (values.Length == 1)
                    return values[0];

                // 如果集合中都是 UnsetValue 则赋值 UnsetValue 退出，否则完全无法计算。
                if (values.All(item => item == DependencyProperty.UnsetValue))
                    return DependencyProperty.UnsetValue;
                
                // 小数点参数处理
                if (values.Any(item => item is decimal))
                {
                    // Every value, not only the decimal ones, goes through ToString and
                    // decimal.Parse, so [10.5m, 3, "2"] becomes 5.5m. A null entry throws here and
                    // ends as UnsetValue.
                    var tmp = new List<object>();
                    foreach (object item in values)
                    {
                        tmp.Add(decimal.Parse(item.ToString()));
                    }
                    values = tmp.ToArray();
                }

                // 以第一个数据为初始数据
                dynamic prevValue;
                // The first value fixes the starting type of the running result; a string starts
                // it as a double.
                if (values[0] is string)
                {
                    var tmp = double.Parse(values[0].ToString());
                    prevValue = tmp;
                }
                else
                {
                    prevValue = values[0];
                }

                // 从第二个数据开始计算，依次是和前一个值相减
                for (int i = 1; i < values.Length; i++)
                {
                    // An UnsetValue or other non-numeric object among real numbers makes the
                    // dynamic subtraction throw, and the catch returns UnsetValue.
                    dynamic currentValue = values[i];
                    if (currentValue is string)
                    {
                        var tmp = double.Parse(currentValue.ToString());
                        dynamic current = tmp;
                        prevValue -= current;
                    }
                    else
                    {
                        dynamic current = currentValue;
                        prevValue -= current;
                    }
                }

                return prevValue;
            }
            catch (Exception ex)
            {
                // Logging does not rethrow, so control falls through to the UnsetValue return
                // below.
                Logger.ErrorAsync(ex);
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
