using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The free-order reason and the order discount dialogs of the payment page. Written from their
    /// callers (FreeOrderViewModel, TicketDiscountViewModel).
    /// </summary>
    public partial class PaymentViewController
    {
        // Pages are kept as object: the controller's fields must not name WPF types, so the controller
        // also loads where there is no WPF (the module's logic runs without the screens).
        private object _selectFreeOrderReasonPage;
        private object _ticketDiscountPage;

        /// <summary>Asks the cashier why the order is free (the page sets the reason on the view model).</summary>
        public bool? OpenSelectFreeOrderReasonDialog(FreeOrderViewModel freeOrderViewModel)
        {
            var page = new SelectFreeOrderReasonPage();
            page.SetDataContext(freeOrderViewModel);
            _selectFreeOrderReasonPage = page;
            var result = ShowDialog(page);
            _selectFreeOrderReasonPage = null;
            return result;
        }

        public void CloseSelectFreeOrderReasonDialog()
        {
            (_selectFreeOrderReasonPage as UIKit.Controls.WindowPage)?.CloseWindow();
            _selectFreeOrderReasonPage = null;
        }

        /// <summary>Closes the order discount dialog when it is open.</summary>
        public void CloseTicketDiscountDialog()
        {
            (_ticketDiscountPage as UIKit.Controls.WindowPage)?.CloseWindow();
            _ticketDiscountPage = null;
        }
    }
}
