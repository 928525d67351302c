/*
 * Shows the pending refund payments in a list and records whether the user confirmed.
 * ContinueRefund is set only when the window closes, so callers read it after the page has closed.
 */
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// ConfirmRefundInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmRefundInfoPage : WindowPage
    {
        public bool ContinueRefund { get; private set; }

        public ConfirmRefundInfoPage(IEnumerable<PendingRefundPayment> pendingRefundPayments)
        {
            InitializeComponent();
            PaymentsList.ItemsSource = pendingRefundPayments;
        }
        private void ConfirmClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = MessageBoxResult.Yes;
            CloseWindow();
        }

        private void CancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseWindow();
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // ConfirmClick sets DialogResult to Yes before closing, while CancelClick closes
            // without setting it, so the Confirm path is what makes this true.
            ContinueRefund = DialogResult == MessageBoxResult.Yes;
        }
    }
}
