/*
 * Maps a Visibility to a bool that is false only for Visible, and maps bools back to Visible or
 * Collapsed. UnsetValue passes through, and any other input, including null, is logged and
 * answered with UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    //Visibility为Visible时返回false，否则返回true
    public class Visible2FalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
                return (Visibility)value != Visibility.Visible;
            else if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            else
            {
                PeltaLin.Logger.ErrorAsync("Visible2FalseConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Hidden converts to true, and true converts back to Collapsed, so Hidden does not survive
        /// a round trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return !(bool)value ? Visibility.Visible : Visibility.Collapsed;
            else if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            else
            {
                PeltaLin.Logger.ErrorAsync("Visible2FalseConverter非法参数：" + (value?.GetType().FullName ?? "null"));
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
