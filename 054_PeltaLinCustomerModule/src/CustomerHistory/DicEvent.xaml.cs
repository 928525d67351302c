/*
 * Event handlers for a resource dictionary whose templates are used by the customer history views.
 * It picks dates into picker boxes, pages history grids when they are scrolled to the bottom, and
 * raises a product thumbnail event when a ticket item's image is clicked.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerHistoryDictionary.xaml 的交互逻辑
    /// </summary>
    public partial class DicEvent : ResourceDictionary
    {
        /// <summary>
        /// Seeds the picker from the box's own value and passes no owner window. The range covers
        /// the previous and current years, and a cancelled pick leaves the box unchanged.
        /// </summary>
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var dateImage = sender as DateTimePickerTextBox;
            var dateTime = UIKit.Controls.SelectDateTimeService.SelectDay(dateImage.DateTime,
                UIKit.Controls.DateTimeRange.Year.Create(DateTime.Now.Year - 1, DateTime.Now.Year, 2), UIKit.Controls.DateTimeRange.Month.All, null,
                null, "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (dateTime != null)
            {
                dateImage.DateTime = dateTime;
            }
        }


        /// <summary>
        /// Follows the same paging rule as the history window: a non-zero offset that has reached
        /// ScrollableHeight loads the next page of every active history view model.
        /// </summary>
        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if ((e.VerticalOffset != 0) && (e.VerticalOffset == scrollViewer.ScrollableHeight))
            {
                if (CustomerHistoryViewModel.Current.CustomerRechargeHistoryViewModel?.IsRecharge ?? false)
                {
                    CustomerHistoryViewModel.Current.CustomerRechargeHistoryViewModel?.SearchNext();
                }
                if (CustomerHistoryViewModel.Current.HistoryTicketsViewModel?.IsTicket ?? false)
                {
                    CustomerHistoryViewModel.Current.HistoryTicketsViewModel?.queryNextTicketDataHistory();
                }
            }
        }

        /// <summary>
        /// The image's DataContext is cast directly to CustomerTicketItemViewModel. The event is
        /// raised only when that item has an image path, and the image's window is passed as owner
        /// for the thumbnail display.
        /// </summary>
        private void ImageProduct_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //查看图片
            var obImage = sender as Image;
            if (obImage != null)
            {
                var obj = (CustomerTicketItemViewModel)obImage.DataContext;
                if (obj != null && obj != null && !string.IsNullOrEmpty(obj.ProductImagePath))
                {
                    ProductThumbnailEventArgs productThumbnailEventArgs = new ProductThumbnailEventArgs();
                    productThumbnailEventArgs.ProductimagePath = obj.ProductImagePath;
                    productThumbnailEventArgs.OwnerWindow = Window.GetWindow(obImage);
                    ProductThumbnailEvent productThumbnailEvent = new ProductThumbnailEvent();
                    productThumbnailEvent.RaiseEvent(productThumbnailEventArgs);
                }
            }
        }
    }
}
