/*
 * Code-behind for a paid-payments view in a change-order context. Clicking the refund element runs
 * the bound view model's StartRefundCommand, and nothing happens when DataContext is any other
 * type.
 */
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ChangeOrderPaidPaymentsView.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeOrderPaidPaymentsView
    {
        public ChangeOrderPaidPaymentsView()
        {
            InitializeComponent();
        }

        private void OpenRefundPageClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is ChangeOrderPaidPaymentsPaymentViewModel paymentPageViewModel)
            {
                paymentPageViewModel.StartRefundCommand.Execute(null);
            }
        }
    }
}
