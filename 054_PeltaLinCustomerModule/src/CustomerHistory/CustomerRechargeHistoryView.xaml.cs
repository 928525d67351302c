/*
 * Code-behind for a window that hosts customer recharge, ticket and gift package history.
 * Scrolling a grid to its bottom asks whichever history view model is active for its next page.
 * Clicking a date box opens the shared day picker, seeded from the matching view model. A settings
 * panel is created on demand inside a placeholder and dropped again when it closes.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public partial class CustomerRechargeHistoryView : WindowEx
    {
        /// <summary>
        /// Holds the settings panel while it is shown. The close callback resets it to null, so the
        /// next click builds a fresh panel.
        /// </summary>
        CustomerTicketHistorySettingsView _ticketHistorySettingsView;
        public CustomerRechargeHistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Paging fires only when the offset equals ScrollableHeight and is not zero. A grid too
        /// short to scroll has both values at 0, so it never triggers paging. If both IsRecharge
        /// and IsTicket are true, both view models load their next page.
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
        /// Picks the recharge start date, limited to the previous and current years. If the picker
        /// is cancelled it returns null and the box keeps its old value.
        /// </summary>
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox datePicker = sender as DateTimePickerTextBox;
            DateTime? dateTime = SelectDateTimeService.SelectDay(CustomerHistoryViewModel.Current.CustomerRechargeHistoryViewModel?.StartDateTime,
                    DateTimeRange.Year.Create(DateTime.Now.Year - 1, DateTime.Now.Year, 2), DateTimeRange.Month.All, null,
                    this, "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (dateTime != null)
            {
                datePicker.DateTime = dateTime;
            }
        }

        /// <summary>
        /// Repeated clicks reuse the existing panel and only call Show on it.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (_ticketHistorySettingsView == null)
            {
                _ticketHistorySettingsView = new CustomerTicketHistorySettingsView();
                // This callback empties the placeholder and drops the reference whatever Hide
                // does. Hide collapses the panel only when the settings save.
                _ticketHistorySettingsView.CloseCallback = new Action(() =>
                {
                    _ticketHistorySettingsView.Hide();
                    this.PaymentSettingsPlaceholder.Content = null;
                    _ticketHistorySettingsView = null;
                });
                this.PaymentSettingsPlaceholder.Content = _ticketHistorySettingsView;
            }
            _ticketHistorySettingsView?.Show();
        }

        /// <summary>
        /// Same picker as SelectDate1Click, but seeded from the gift package view model's start
        /// date.
        /// </summary>
        private void dtStart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox datePicker = sender as DateTimePickerTextBox;
            DateTime? dateTime = SelectDateTimeService.SelectDay(CustomerHistoryViewModel.Current.GiftPackageHistoryViewModel?.StartDateTime,
                    DateTimeRange.Year.Create(DateTime.Now.Year - 1, DateTime.Now.Year, 2), DateTimeRange.Month.All, null,
                    this, "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (dateTime != null)
            {
                datePicker.DateTime = dateTime;
            }
        }

        /// <summary>
        /// Picks the gift package end date, seeded from that view model's EndDateTime.
        /// </summary>
        private void dtEnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox datePicker = sender as DateTimePickerTextBox;
            DateTime? dateTime = SelectDateTimeService.SelectDay(CustomerHistoryViewModel.Current.GiftPackageHistoryViewModel?.EndDateTime,
                    DateTimeRange.Year.Create(DateTime.Now.Year - 1, DateTime.Now.Year, 2), DateTimeRange.Month.All, null,
                    this, "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (dateTime != null)
            {
                datePicker.DateTime = dateTime;
            }
        }
    }
}
