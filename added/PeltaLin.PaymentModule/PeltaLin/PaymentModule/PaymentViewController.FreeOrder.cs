using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The free-order reason and the order discount dialogs of the payment page. Written from their
    /// callers (FreeOrderViewModel, TicketDiscountViewModel).
    /// </summary>
    public partial class PaymentViewController
    {
        private SelectFreeOrderReasonPage _selectFreeOrderReasonPage;
        private UIKit.Controls.WindowPage _ticketDiscountPage;

        /// <summary>Asks the cashier why the order is free (the page sets the reason on the view model).</summary>
        public bool? OpenSelectFreeOrderReasonDialog(FreeOrderViewModel freeOrderViewModel)
        {
            _selectFreeOrderReasonPage = new SelectFreeOrderReasonPage();
            _selectFreeOrderReasonPage.SetDataContext(freeOrderViewModel);
            var result = ShowDialog(_selectFreeOrderReasonPage);
            _selectFreeOrderReasonPage = null;
            return result;
        }

        public void CloseSelectFreeOrderReasonDialog()
        {
            CloseDialog(ref _selectFreeOrderReasonPage);
        }

        /// <summary>Closes the order discount dialog when it is open.</summary>
        public void CloseTicketDiscountDialog()
        {
            CloseDialog(ref _ticketDiscountPage);
        }
    }
}
