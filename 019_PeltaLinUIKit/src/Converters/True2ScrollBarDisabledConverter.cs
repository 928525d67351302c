/*
 * Maps a bool to a ScrollBarVisibility, where true disables the scroll bar and false shows it. The
 * reverse treats only Disabled as true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// True转滚动条禁用
    /// </summary>
    public class True2ScrollBarDisabledConverter : IValueConverter
    {
        /// <summary>
        /// True转滚动条禁用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no try/catch here. Null and other non-bool values fall to the last branch,
            // which logs the type name (or "null") and returns unset.
            if (value is bool)
            {
                return (bool)value ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Visible;
            }
            else if (value == DependencyProperty.UnsetValue)
            {
                // An unset source passes through without logging.
                return DependencyProperty.UnsetValue;
            }
            else
            {
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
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
            if (value is ScrollBarVisibility)
            {
                // Visible, Hidden and Auto all map back to false, so only Disabled round-trips to
                // true.
                return (ScrollBarVisibility)value == ScrollBarVisibility.Disabled;
            }
            else if (value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                // An unexpected type is logged and left unset instead of being thrown to the
                // binding engine.
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
