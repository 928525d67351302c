using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The group meal and paid-payments refund dialogs of the payment page. Written from their callers
    /// (GroupMealViewModel.Select, the consumed-coupon refund of the payment page).
    /// </summary>
    public partial class PaymentViewController
    {
        // Kept as object (see PaymentViewController.FreeOrder.cs).
        private object _paidPaymentsRefundPage;

        /// <summary>Opens the group meal details (pick-up method and time, name, phone) of the order.</summary>
        public bool? OpenSetGroupMealInfoDialog(GroupMealViewModel groupMealViewModel)
        {
            var page = new SetGroupMealInfoPage();
            page.SetPageData(groupMealViewModel);
            return ShowDialog(page);
        }

        /// <summary>Closes the refund dialog of the paid payments when it is open.</summary>
        public void ClosePaidPaymentsRefundDialog()
        {
            var page = _paidPaymentsRefundPage as UIKit.Controls.WindowPage;
            _paidPaymentsRefundPage = null;
            page?.CloseWindow();
        }
    }
}
