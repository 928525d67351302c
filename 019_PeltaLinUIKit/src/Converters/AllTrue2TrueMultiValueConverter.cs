/*
 * Reduces a set of bound values to a logical AND. It returns true when every value is bool true
 * and false at the first bool false. It returns DependencyProperty.UnsetValue when the input is
 * missing, all unset, or holds a non-bool before any false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 多个样式是否都为true
    /// </summary>
    public class AllTrue2TrueMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// 多个样式是否都为true转换
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Null or empty input throws into the local catch, so it is logged and comes back
                // as UnsetValue instead of reaching the binding engine.
                if (values == null)
                {
                    throw new ArgumentNullException(nameof(values));
                }
                if (values.Length == 0)
                {
                    throw new ArgumentException(nameof(values));
                }
                // Only an array in which every entry is unset passes through without logging. A
                // single unset entry among real bools counts as an illegal value in the loop
                // below.
                if (values.All(item => item == DependencyProperty.UnsetValue))
                {
                    return DependencyProperty.UnsetValue;
                }

                // Order matters here. [false, unset] returns false, but [true, unset, false] logs
                // the unset entry and returns UnsetValue before it reaches the false.
                foreach (object value in values)
                {
                    if (value is bool)
                    {
                        if (!(bool)value)
                        {
                            return false;
                        }
                        continue;
                    }
                    Logger.ErrorAsync("AllTrue2VisibleMultiValueConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                    return DependencyProperty.UnsetValue;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// 多个样式是否都为true反向转换，不支持
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
