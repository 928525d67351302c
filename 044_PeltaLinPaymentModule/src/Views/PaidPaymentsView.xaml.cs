/*
 * Code-behind for the paid-payments view. Clicking the refund element runs StartRefundCommand on
 * the bound PaidPaymentsPaymentViewModel and is ignored for any other DataContext.
 */
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaidPaymentsView.xaml 的交互逻辑
    /// </summary>
    public partial class PaidPaymentsView
    {
        public PaidPaymentsView()
        {
            InitializeComponent();
        }

        private void OpenRefundPageClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is PaidPaymentsPaymentViewModel paymentPageViewModel)
            {
                paymentPageViewModel.StartRefundCommand.Execute(null);
            }
        }
    }
}
