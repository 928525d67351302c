using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// Maps a bool to a visibility: true shows the element, anything else collapses it (the booking's guider groups
    /// and the payment navigation show their "more" part only while the panel hides items).
    /// </summary>
    public class True2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
