/*
 * Sets an image's height so it keeps its aspect ratio at UICamera.CameraWidth. For example, an
 * image 640 wide and 480 high gives 480/640*250 = 187.5 on a wide screen. A null or non-image
 * value gives 112.5, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using PosTouch.Views.ChildViews.ShoppingcartPage;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    public class ImageHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource image = value as ImageSource;
            if (image == null)
                return 112.5;
            return (image.Height / image.Width) * UICamera.CameraWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
             CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
