/*
 * Inverts a Visibility in both binding directions: Visible becomes Collapsed, and Hidden or
 * Collapsed becomes Visible. UnsetValue passes through, and any other input is logged and answered
 * with UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    //Visibility为Visible时返回Collapsed，为Collapsed或Hidden时返回Visible
    public class ReverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
                return (Visibility)value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            else if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            else
            {
                // A null value also takes this branch and is logged with the text "null".
                PeltaLin.Logger.ErrorAsync("ReverseVisibilityConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack applies the same mapping, so Hidden does not round-trip: Hidden converts
            // to Visible, and Visible converts back to Collapsed.
            if (value is Visibility)
                return (Visibility)value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            else if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            else
            {
                PeltaLin.Logger.ErrorAsync("ReverseVisibilityConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
