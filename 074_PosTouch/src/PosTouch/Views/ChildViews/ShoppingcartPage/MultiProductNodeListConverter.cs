/*
 * Chooses between two bound lists by which was updated last. It returns values[1] when the last AI
 * scan time is later than the last search time, and values[0] otherwise, so equal times favor
 * values[0]. Any count other than two gives null, and ConvertBack always returns null.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Products.AIProduct;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    public class MultiProductNodeListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                var searchDate = CategoryProductSelectorViewModel.Current.LastSearchItemDateTime;
                var aiScanDate = ProductImageRecognitionCameraViewModel.Current.LastAIScanItemDateTime;
                if (aiScanDate > searchDate)
                {
                    return values[1];
                }
                else
                {
                    return values[0];
                }
            }
            else
            {
                return null;
            }
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
