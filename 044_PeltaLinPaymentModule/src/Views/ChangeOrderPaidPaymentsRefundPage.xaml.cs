/*
 * Page with no logic beyond SetPageData, which keeps the given paid-payments view model in a field
 * and makes it the DataContext that the page's bindings read.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class ChangeOrderPaidPaymentsRefundPage : WindowPage
    {
        ChangeOrderPaidPaymentsPaymentViewModel _changeOrderPaidPaymentViewModel;

        public ChangeOrderPaidPaymentsRefundPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(ChangeOrderPaidPaymentsPaymentViewModel changeOrderPaidPaymentViewModel)
        {
            this._changeOrderPaidPaymentViewModel = changeOrderPaidPaymentViewModel;
            this.DataContext = _changeOrderPaidPaymentViewModel;
        }
    }
}
