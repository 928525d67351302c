/*
 * Maps a bool to a ScrollBarVisibility, where true hides the scroll bar and false shows it, and
 * maps back for two-way bindings. Input of the wrong type is logged by type name and yields
 * UnsetValue, while UnsetValue itself passes through without logging.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    public class True2ScrollBarHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return (bool)value ? System.Windows.Controls.ScrollBarVisibility.Hidden : System.Windows.Controls.ScrollBarVisibility.Visible;
            else
            {
                // Null reaches this branch too and is logged as "null".
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Hidden maps back to true; Visible, Disabled and Auto all give false.
            if (value is System.Windows.Controls.ScrollBarVisibility)
                return ((System.Windows.Controls.ScrollBarVisibility)value == System.Windows.Controls.ScrollBarVisibility.Hidden) ? true : false;
            else
            {
                // A non-ScrollBarVisibility value, including null, is logged and blanked like in
                // Convert.
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                Logger.ErrorAsync("True2ScrollBarHiddenConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
