/*
 * Event handlers for a resource dictionary of label and price-tag print views: batch printing,
 * normal single-product printing and on-screen printing. Each view's Grid Loaded handler stores
 * the Grid's DataContext in a property when it has the expected view-model type, and the matching
 * Unloaded handler clears it. Check-all clicks pass the checkbox state to the stored view model,
 * so Loaded must have run first. The single-product view also keeps its search TextBox so search
 * clicks and Enter can return focus to it. A date-picker handler opens a day-selection window and
 * writes back the chosen value.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.LabelPriceTagModule;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    public partial class LabelPriceTagEvent : ResourceDictionary
    {
        #region 批量打印

        /// <summary>
        /// Holds the batch view model while the batch view is loaded; null before Loaded, after
        /// Unloaded, or when the DataContext has another type.
        /// </summary>
        public LabelPriceTagBatchViewModel batchViewModel { get; set; }

        private void BatchView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid batch = sender as Grid;
                if (batch != null)
                {
                    if (batch.DataContext != null)
                    {
                        if (batch.DataContext is LabelPriceTagBatchViewModel)
                        {
                            // Only a matching DataContext is stored, so any other type leaves the
                            // previous value in place.
                            batchViewModel = batch.DataContext as LabelPriceTagBatchViewModel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("load单品打印ViewModel ex：" + ex);
            }

        }

        private void BatchView_Unloaded(object sender, RoutedEventArgs e)
        {
            batchViewModel = null;
        }

        private void BatchViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                // An indeterminate checkbox, where IsChecked is null, counts as unchecked.
                batchViewModel.AllCheckCommand(cb.IsChecked ?? false);
            }
        }
        #endregion

        #region 单品正常打印

        public LabelSingleProductViewModel singlePViewModel { get; set; }

        /// <summary>
        /// Shared by SinglePView_Loaded, SinglePView_Unloaded, SearchClick and SingleP_PressEnter;
        /// the last two do nothing while it is null.
        /// </summary>
        TextBox txtSearchBox = null;
        private void SinglePView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spview = sender as Grid;
                if (spview != null)
                {
                    // FindName searches the Grid's name scope, so the result is null if the view
                    // has no element named txtSearchBox.
                    txtSearchBox = spview.FindName("txtSearchBox") as TextBox;
                    if (txtSearchBox != null)
                    {
                        txtSearchBox.Focus();
                        // Selecting the existing text lets the next scan or typed query replace
                        // the old one rather than append to it.
                        txtSearchBox.SelectAll();
                    }
                    var dataContext = spview.DataContext;
                    if (dataContext != null)
                    {
                        if (dataContext is LabelSingleProductViewModel)
                        {
                            singlePViewModel = dataContext as LabelSingleProductViewModel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("load单品打印ViewModel ex：" + ex);
            }
        }

        private void SinglePView_Unloaded(object sender, RoutedEventArgs e)
        {
            singlePViewModel = null;
            // Dropping the TextBox reference here means later search clicks or Enter presses do
            // nothing until the view loads again.
            txtSearchBox = null;
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SinglePViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                // Expects SinglePView_Loaded to have already stored a LabelSingleProductViewModel.
                singlePViewModel.AllCheckCommand(cb.IsChecked ?? false);
            }
        }
        private void SearchClick(object sender, RoutedEventArgs eventArgs)
        {
            if (txtSearchBox != null)
            {
                txtSearchBox.Focus();
            }
        }
        private void SingleP_PressEnter(object sender, EventArgs e)
        {
            if (txtSearchBox != null)
            {
                // Sets keyboard focus directly on the stored search box after Enter, so the next
                // input goes back into it.
                System.Windows.Input.Keyboard.Focus(txtSearchBox);
            }
        }
        #endregion
        #region 屏幕打印

        public ScreenSinglePViewModel singlePScreenView { get; set; }

        private void SinglePScreenView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spview = sender as Grid;
                if (spview != null)
                {
                    // This is a local variable, so the txtSearchBox field used by SearchClick and
                    // SingleP_PressEnter is not set by the screen view.
                    TextBox txtSearchBox = spview.FindName("txtSearchBox") as TextBox;
                    if (txtSearchBox != null)
                    {
                        txtSearchBox.Focus();
                        txtSearchBox.SelectAll();
                    }
                    var dataContext = spview.DataContext;
                    if (dataContext != null)
                    {
                        if (dataContext is ScreenSinglePViewModel)
                        {
                            singlePScreenView = dataContext as ScreenSinglePViewModel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("load单品打印ViewModel ex：" + ex);
            }
        }

        private void SinglePScreenView_UnLoaded(object sender, RoutedEventArgs e)
        {
            singlePScreenView = null;
        }
        #endregion

        private void SelectDate1Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var rootWindow = sender as DateTimePickerTextBox;
            // Offers years from two before the current year to three after, with every month, and
            // passes the current value as the starting selection, owned by this control's window.
            var dateTime = SelectDateTimeService.SelectDay(rootWindow.DateTime,
                DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null,
                Window.GetWindow(rootWindow), "Theme.DateTimePickerWindow.SelectDayStyle1", null);
            // A null result leaves the control's existing value unchanged.
            if (dateTime != null)
            {
                rootWindow.DateTime = dateTime;
            }
        }
    }
}
