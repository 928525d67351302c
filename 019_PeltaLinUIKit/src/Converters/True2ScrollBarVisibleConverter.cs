/*
 * Maps true to a visible scroll bar and false to a disabled one, and maps back for two-way
 * bindings. Wrong-typed input is logged by type name and answered with UnsetValue, while
 * UnsetValue itself passes through silently.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    public class True2ScrollBarVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return (bool)value ? System.Windows.Controls.ScrollBarVisibility.Visible : System.Windows.Controls.ScrollBarVisibility.Disabled;
            else
            {
                // Non-bool input, including null, is logged and replaced by UnsetValue.
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true, so Hidden and Auto read as false, and a round trip
            // starting from Auto ends at Disabled.
            if (value is System.Windows.Controls.ScrollBarVisibility)
                return ((System.Windows.Controls.ScrollBarVisibility)value == System.Windows.Controls.ScrollBarVisibility.Visible) ? true : false;
            else
            {
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
