using PosTouch.ViewModels.Payments;

namespace PosTouch._Model
{
    /// <summary>
    /// The cart's payment context (ShoppingcartInstance.GetPaymentCaculateContext, which the coupon
    /// scan's fast consume hands to the coupon service to work out the coupons' payments): the
    /// store-order context over the cart's ticket and member, as the screens pay the cart. The
    /// context is the exe's, the cart PosTouch.Logic's, so it is written here beside the scan.
    /// </summary>
    internal static class ShoppingcartPaymentContextExtensions
    {
        public static StoreOrderPaymentCaculateContext GetPaymentCaculateContext(this ShoppingcartInstance shoppingcartInstance)
        {
            return new StoreOrderPaymentCaculateContext(shoppingcartInstance.Shoppingcart, shoppingcartInstance.Customer);
        }
    }
}
