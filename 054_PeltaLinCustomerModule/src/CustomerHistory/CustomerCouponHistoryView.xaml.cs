/*
 * Code-behind for a customer coupon history control that pages results in as the grid is scrolled
 * and lets the user pick a date from a dialog. Both handlers act only when the DataContext is a
 * CustomerCouponHistoryViewModel. When the scroll handler reaches the bottom, it calls that view
 * model's SearchNext, guarded by IsLoadingNext so pages are not requested twice.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// Interaction logic for CustomerCouponHistoryView.xaml
    /// 2024-03-02 #5154 [DX-1254][Delivery][客戶][客戶歷程] Web網頁改版： 客戶歷程」 Windows程式 12
    /// </summary>
    public partial class CustomerCouponHistoryView : UserControl
    {
        public CustomerCouponHistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataGrid_ScrollChanged
        /// 2024-03-02 #5154 [DX-1254][Delivery][客戶][客戶歷程] Web網頁改版： 客戶歷程」 Windows程式 12
        /// ref：MemberCouponTraceView.xaml.cs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // 分页
            ScrollViewer scroll = e.OriginalSource as ScrollViewer;
            // ScrollChanged bubbles up from nested elements, so only events whose source is a
            // ScrollViewer are handled.
            if (scroll == null)
            {
                return;
            }

            // 不够一屏的情况： 初始化界面的时候
            if (scroll.ScrollableHeight<=0)
            {
                // Content that fits in one screen has nothing to page through, as when the view
                // first loads.
                return;
            }

            // 不是滚动事件的情况：ScrollChanged事件在ContentSize改变的时候也会触发
            if (e.VerticalOffset <= 0)
            {
                // The event also fires when the content size changes; an offset of zero means the
                // user has not scrolled down.
                return;
            }

            // 是否滚动下来
            if (Math.Abs(scroll.ScrollableHeight - e.VerticalOffset) < 0.1)
            {
                // The bottom counts as reached within 0.1, so a ScrollableHeight of 500 with an
                // offset of 499.95 loads the next page.
                CustomerCouponHistoryViewModel viewModel = this.DataContext as CustomerCouponHistoryViewModel;
                if (viewModel != null && !viewModel.IsLoadingNext)
                {
                    // 滚动加载数据, Background比较流程，表格优先绘制
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        // The flag is checked again because a load may have started between
                        // queuing this work and running it.
                        if (!viewModel.IsLoadingNext)
                        {
                            viewModel.SearchNext();
                        }
                    }));
                }
            }
        }
        /// <summary>
        /// SelectDateClick
        /// UserControl    
        /// 2024-03-02 #5154 [DX-1254][Delivery][客戶][客戶歷程] Web網頁改版： 客戶歷程」 Windows程式 12
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox dpTextbox = sender as DateTimePickerTextBox;

            CustomerCouponHistoryViewModel viewModel = this.DataContext as CustomerCouponHistoryViewModel;

            if (viewModel != null)
            {
                // The dialog offers years from last year through the current year and is owned by
                // the control's window.
                DateTime? selectedDate = SelectDateTimeService.SelectDay(dpTextbox.DateTime, DateTimeRange.Year.Create(DateTime.Now.Year - 1, DateTime.Now.Year, 2),
                    DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");

                if (selectedDate.HasValue)
                {
                    // A cancelled dialog returns no value, so the text box keeps its previous
                    // date.
                    dpTextbox.DateTime = selectedDate;
                }
            }
        }
    }
}
