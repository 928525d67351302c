/*
 * Confirmation dialog for reversing a checkout. The confirm button makes ShowDialog return true,
 * and the other button closes it with false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// ReverseCheckoutConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReverseCheckoutConfirmWindow :WindowEx
    {
        /// <summary>
        /// This constructor sets no DataContext, so bindings have nothing to show.
        /// </summary>
        public ReverseCheckoutConfirmWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 挂账还款界面【订单反结账】【确认订单反结账】
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》ReverseCheckoutConfirmWindow 
        /// </summary>
        /// <param name="viewModel"></param>
        public ReverseCheckoutConfirmWindow(RepayHistoryItemViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
            // The view model's lifetime ends with the window: on Closed it is disposed if it
            // implements IDisposable.
            this.Closed += (s, e) =>
            {
                if (this.DataContext is IDisposable)
                {
                    (this.DataContext as IDisposable).Dispose();
                }
            };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


    }
}
