/*
 * Code-behind for the recharge window: wires the given view model to the window and lets a date
 * text box pick a day.
 */
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// ChargeBalanceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChargeBalanceWindow : WindowEx
    {
        /// <summary>
        /// 挂账还款界面【充值】
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》ChargeBalanceWindow
        /// </summary>
        /// <param name="chargeBalanceViewModel"></param>
        public ChargeBalanceWindow(ChargeBalanceViewModel chargeBalanceViewModel)
        {
            InitializeComponent();
            // The back reference is set before DataContext, so it is in place when bindings first
            // read the view model.
            chargeBalanceViewModel.ChargeBalanceWindow = this;
            this.DataContext = chargeBalanceViewModel;
        }

        /// <summary>
        /// 挂账还款界面【充值】日期选择
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》ChargeBalanceWindow
        /// </summary>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var sourceControl = sender as DateTimePickerTextBox;

            DateTime now = DateTime.Now;
            // The picker opens on today's date with the time dropped; the year range comes from
            // CreateBeforeAndAfterYear(2, 3) and every month is allowed.
            var dt = SelectDateTimeService.SelectDay(new DateTime(now.Year, now.Month, now.Day), DateTimeRange.Year.CreateBeforeAndAfterYear(2,
              3), DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");

            // A null result leaves the current value unchanged; the handler expects sender to be a
            // DateTimePickerTextBox.
            if (dt != null)
            {
                sourceControl.DateTime = dt;
            }
        }
    }
}
