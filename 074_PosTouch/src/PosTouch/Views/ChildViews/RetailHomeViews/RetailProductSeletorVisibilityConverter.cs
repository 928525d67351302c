using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace PosTouch.Views.ChildViews.RetailHomeViews
{
    /// <summary>
    /// Shows the product picker when any bound input is Visible; Hidden and Collapsed both count as
    /// not visible.
    /// </summary>
    class RetailProductSeletorVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Visibility.Collapsed;
            // Every value must be a boxed Visibility; an unset binding value will make the cast
            // throw.
            if (values.Any(o => (Visibility)o == Visibility.Visible))
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
