/*
 * Binds the repay history window to its view model and fills date text boxes through a day picker
 * dialog opened from a mouse click.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// Interaction logic for RepayHistoryWindow.xaml
    /// </summary>
    public partial class RepayHistoryWindow : WindowEx
    {
        public RepayHistoryWindow(ViewModels.RepayHistoryViewModel repayHistoryViewModel)
        {
            this.InitializeComponent();
            this.DataContext = repayHistoryViewModel;
            repayHistoryViewModel.RepayHistoryWindow = this;
        }

        /// <summary>
        /// Opens the day picker at today's date with the time cut to midnight, using the year range
        /// from CreateBeforeAndAfterYear(2, 3) and all months, owned by this window. sender is
        /// expected to be a DateTimePickerTextBox.
        /// </summary>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var textbox = sender as DateTimePickerTextBox;
            var date = DateTime.Now;
            var ret = SelectDateTimeService.SelectDay(new DateTime(date.Year, date.Month, date.Day),
                DateTimeRange.Year.CreateBeforeAndAfterYear(2, 3),
                DateTimeRange.Month.All,
                null,
                Window.GetWindow(this),
                "Theme.DateTimePickerWindow.SelectDayStyle1");
            // A null result leaves the text box's current date as it is.
            if (ret != null)
            {
                textbox.DateTime = ret;
            }
        }
    }
}
