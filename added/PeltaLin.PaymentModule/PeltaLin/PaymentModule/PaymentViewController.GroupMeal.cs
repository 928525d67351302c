using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The group meal and paid-payments refund dialogs of the payment page. Written from their callers
    /// (GroupMealViewModel.Select, the consumed-coupon refund of the payment page).
    /// </summary>
    public partial class PaymentViewController
    {
        private SetGroupMealInfoPage _setGroupMealInfoPage;
        private WindowPageHolder _paidPaymentsRefundDialog = new WindowPageHolder();

        /// <summary>Opens the group meal details (pick-up method and time, name, phone) of the order.</summary>
        public bool? OpenSetGroupMealInfoDialog(GroupMealViewModel groupMealViewModel)
        {
            _setGroupMealInfoPage = new SetGroupMealInfoPage();
            _setGroupMealInfoPage.SetPageData(groupMealViewModel);
            var result = ShowDialog(_setGroupMealInfoPage);
            _setGroupMealInfoPage = null;
            return result;
        }

        /// <summary>Closes the refund dialog of the paid payments when it is open.</summary>
        public void ClosePaidPaymentsRefundDialog()
        {
            _paidPaymentsRefundDialog.Close();
        }

        /// <summary>The page of a dialog that is open, to close it from elsewhere.</summary>
        private class WindowPageHolder
        {
            public UIKit.Controls.WindowPage Page { get; set; }

            public void Close()
            {
                var page = Page;
                Page = null;
                page?.CloseWindow();
            }
        }
    }
}
