/*
 * Answers whether a bound number equals zero, giving a bool suited as a trigger value. The value
 * is matched against eleven primitive numeric types in turn and compared with zero in its own
 * type. Anything else, including null and numeric strings, raises an ArgumentException that the
 * catch logs before returning UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 用于{Binding Path=Inventory, Converter={StaticResource zero2TrueConverter}}作为Tigger的属性触发值
    /// </summary>
    public class Zero2TrueConverter : IValueConverter
    {
        /// <summary>
        /// 当值为0时返回true，否则返回false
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
                // Unresolved bindings pass through untouched and are not logged.
                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }
                // Each test casts to exactly the type it checked, because a boxed number can only
                // be unboxed to its own type; casting a boxed int to long, for example, would
                // throw.
                if(value is byte)
                {
                    return (byte)value == 0;
                }
                if (value is decimal)
                {
                    return (decimal)value == 0;
                }
                if (value is double)
                {
                    // Floating zero compares by value, so -0.0 counts as zero while NaN does not.
                    return (double)value == 0;
                }
                if (value is float)
                {
                    return (float)value == 0;
                }
                if (value is int)
                {
                    return (int)value == 0;
                }
                if (value is long)
                {
                    return (long)value == 0;
                }
                if (value is sbyte)
                {
                    return (sbyte)value == 0;
                }
                if (value is short)
                {
                    return (short)value == 0;
                }
                if (value is uint)
                {
                    return (uint)value == 0;
                }
                if (value is ulong)
                {
                    return (ulong)value == 0;
                }
                if (value is ushort)
                {
                    return (ushort)value == 0;
                }
                // Reached for any unsupported type, e.g. the string "0" or a bool, so the binding
                // ends up with UnsetValue.
                throw new ArgumentException("非法参数：" + (value?.GetType().FullName ?? "null"));
            }
            catch(Exception ct)
            {
                Logger.ErrorAsync(ct);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// 暂不支持
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
