/*
 * Shows one charge person's details through the shared ChargeDetailViewModel.Current instance,
 * maximized. Date boxes get a day picker, and a click area opens the balance change log.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// ChargeDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChargeDetailWindow : WindowEx
    {
        public ChargeDetailWindow(ChargePeopleInfoViewModel chargePeopleInfoViewModel)
        {
            InitializeComponent();

            // The view model is shared, so each new window overwrites its window and person
            // references; both are set before InitData runs and before binding.
            ChargeDetailViewModel.Current.ChargeDetailWindow = this;
            ChargeDetailViewModel.Current.ChargePeopleInfo = chargePeopleInfoViewModel;
            ChargeDetailViewModel.Current.InitData();
            this.DataContext = ChargeDetailViewModel.Current;
            this.WindowState = WindowState.Maximized;//沾满屏幕
        }

        /// <summary>
        /// 挂账还款界面【余额变动日志】日期选择
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》ChargeDetailWindow
        /// </summary>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var sourceControl = sender as DateTimePickerTextBox;
            DateTime now = DateTime.Now;
            // Same picker setup as the recharge window: today's date, a year range from
            // CreateBeforeAndAfterYear(2, 3), and null leaves the box as it was.
            var dt = SelectDateTimeService.SelectDay(new DateTime(now.Year, now.Month, now.Day), DateTimeRange.Year.CreateBeforeAndAfterYear(2,
              3), DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (dt != null)
            {
                sourceControl.DateTime = dt;
            }
        }

        /// <summary>
        /// 展示余额变动日志
        /// 《PC_POSPAL挂账余额变动日志弹框界面.pdf》
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》ChargeDetailWindow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handled in the preview mouse-up phase and delegated to the shared view model.
            ChargeDetailViewModel.Current.ShowBalanceChangeLog();
        }
    }
}
