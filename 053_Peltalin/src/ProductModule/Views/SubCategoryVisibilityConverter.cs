/*
 * Returns Collapsed when there are no values or every value is the boolean false, and Visible
 * otherwise. A single true, null or non-boolean value makes it visible, and converting back is not
 * supported.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.ProductModule.Views
{
    public class SubCategoryVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0) return Visibility.Collapsed;

            if (values.All(o => false.Equals(o))) return Visibility.Collapsed;

            return Visibility.Visible;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
