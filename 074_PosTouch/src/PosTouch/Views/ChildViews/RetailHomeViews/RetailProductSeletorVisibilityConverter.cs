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
            // A value that is not a boxed Visibility (such as an unset binding value) counts as
            // not visible.
            if (values.Any(o => o is Visibility && (Visibility)o == Visibility.Visible))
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
