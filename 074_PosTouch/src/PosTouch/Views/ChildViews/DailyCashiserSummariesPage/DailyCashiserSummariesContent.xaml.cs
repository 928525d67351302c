/*
 * Code-behind for a WPF user control that shows daily cashier summaries for a date range entered
 * in two date-time text boxes. ViewBinding must run first, because it stores the view model and
 * sets it as the DataContext, and the click handlers call into that stored instance. Both buttons
 * check that the start and end texts parse as dates before calling the view model, and show a
 * message box otherwise. The two picker handlers open a day-and-time selector owned by the current
 * page's window and write back a value only when one is chosen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PosTouch.ViewModels;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using PeltaLin.UIKit.Common;
using PeltaLin.ApplicationServices;
using PosTouch.Models;
using PeltaLin.UIKit.Controls;
using NPOI.HSSF.Util;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage
{
    public partial class DailyCashiserSummariesContent : UserControl, IWPFView
    {
        /// <summary>
        /// Set only by ViewBinding, and stays null until a matching view model has been bound.
        /// </summary>
        DailyCashiserSummariesPageViewModel tempViewModel;
        public DailyCashiserSummariesContent()
        {
            InitializeComponent();
        }
        #region IWPFView Members

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;
            // A view model of any other type is ignored, which leaves the DataContext and the
            // stored view model unchanged.
            if (viewModel is DailyCashiserSummariesPageViewModel)
            {
                tempViewModel = viewModel as DailyCashiserSummariesPageViewModel;
                this.DataContext = tempViewModel;
            }
        }

        /// <summary>
        /// Uses DateTime.TryParse with the current culture and keeps only the success flag, so a
        /// null or empty string returns false.
        /// </summary>
        private bool IsDate(string input)
        {
            DateTime startDt;
            return DateTime.TryParse(input, out startDt);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (IsDate(txtStartDate.DateTimeText) && IsDate(txtEndDate.DateTimeText))
            {
                tempViewModel.Confirm();
            }
            else
            {
                AppMessageBox.Show("请填写正确的时间");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (IsDate(txtStartDate.DateTimeText) && IsDate(txtEndDate.DateTimeText))
            {
                // Reloads the data with false as the argument, then Refresh makes the Summaries
                // items re-read the collection so the reloaded rows are shown.
                tempViewModel.InitData(false);
                Summaries.Items.Refresh();
            }
            else
            {
                AppMessageBox.Show("请填写正确的时间");
            }
        }

        private void SelectStartDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DateTimePickerTextBox;
            var dt = SelectDateTimeService.SelectDayTime
                (dp.DateTime
                , yearInfo: DateTimeRange.Year.CreateBeforeAndAfterYear(10)
                , monthInfo: DateTimeRange.Month.All
                , unselectableDayFilter: null
                , hourInfo: DateTimeRange.Hour.All
                , minuteInfo: DateTimeRange.Minute.All
                , ownerWindowHandle: this.CurrentPage.GetWindowHandle()
                , styleResourceKey: "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            // A null result leaves the picker's current value as it was.
            if (dt.HasValue)
            {
                dp.DateTime = dt;
            }
        }

        private void SelectEndDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DateTimePickerTextBox;
            // Uses the same selector settings as the start picker; only the sender text box is
            // different.
            var dt = SelectDateTimeService.SelectDayTime
                (dp.DateTime
                , yearInfo: DateTimeRange.Year.CreateBeforeAndAfterYear(10)
                , monthInfo: DateTimeRange.Month.All
                , unselectableDayFilter: null
                , hourInfo: DateTimeRange.Hour.All
                , minuteInfo: DateTimeRange.Minute.All
                , ownerWindowHandle: this.CurrentPage.GetWindowHandle()
                , styleResourceKey: "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (dt.HasValue)
            {
                dp.DateTime = dt;
            }
        }
        #endregion
    }
}
