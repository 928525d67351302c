using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PosTouch.Views.ChildViews.DiscountRecommended;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// The payment page's "more" actions (PaymentModuleEvent, raised by 044 MoreOperationViewModel with no order
    /// of its own) whose screens are the till's: the discount recommendation (优惠推荐) opens the till's window
    /// DiscountRecommendedMain over the order of the till's cart (the restaurant's order window, else the
    /// selling screen). The pre-order print (打印预结单) has no such screen: the pre-order slip is printed only by
    /// the host's print service from a host request holding the orders, which no part builds from a payment.
    /// </summary>
    internal static class PaymentModuleActions
    {
        internal static void Subscribe()
        {
            new PaymentModuleEvent().AddEventHandler(OnPaymentModuleEvent, ThreadOption.PublisherThread, true);
        }

        private static void OnPaymentModuleEvent(PaymentModuleArgs args)
        {
            if (args == null || args.EventAction != PaymentModuleEventAction.DiscountRecommended)
            {
                return;
            }
            var cart = ShoppingcartViewModel.Current?.ShoppingcartInstance ?? PosTouch.Views.Pages.ShoppingcartPage.frm?.ShoppingcartInstance;
            if (cart?.Shoppingcart == null)
            {
                return;
            }
            var window = new DiscountRecommendedMain(new DiscountRecommendedMainViewModel(cart.Shoppingcart));
            window.SetOwner(args);
            window.ShowDialog();
        }
    }
}
