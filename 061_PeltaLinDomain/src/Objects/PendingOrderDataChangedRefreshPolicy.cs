/*
 * True when any of the three flags is set: shopping cart, third-party coupon use, or a visible
 * order detail window.
 */
namespace PeltaLin.Domain.Objects
{
    public static class PendingOrderDataChangedRefreshPolicy
    {
        public static bool ShouldNotifyCurrentUi(
            bool onShoppingCart,
            bool onUseThirdCoupon,
            bool hasVisibleOrderDetailWindow)
        {
            return onShoppingCart || onUseThirdCoupon || hasVisibleOrderDetailWindow;
        }
    }
}
