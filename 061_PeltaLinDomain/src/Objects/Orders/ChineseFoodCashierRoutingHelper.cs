/*
 * Chooses how checkout proceeds for a Chinese-food order. It submits paid orders directly only
 * when a paid order exists, nothing remains to pay, coupon prepay orders exist and no group orders
 * are cashierable. Any other combination opens the payment screen.
 */
namespace PeltaLin.Domain.Objects.Orders
{
    public static class ChineseFoodCashierRoutingHelper
    {
        public static ChineseFoodCashierRoute Decide(
            bool hasPaidOrder,
            decimal needPayTotalAmount,
            bool hasCouponPrePayOrders,
            bool hasCashierableGroupOrders)
        {
            if (!hasPaidOrder)
            {
                return ChineseFoodCashierRoute.OpenPaymentScreen;
            }
            // Any nonzero amount, negative included, opens the payment screen.
            if (needPayTotalAmount != 0)
            {
                return ChineseFoodCashierRoute.OpenPaymentScreen;
            }
            if (!hasCouponPrePayOrders)
            {
                return ChineseFoodCashierRoute.OpenPaymentScreen;
            }
            if (hasCashierableGroupOrders)
            {
                return ChineseFoodCashierRoute.OpenPaymentScreen;
            }
            return ChineseFoodCashierRoute.DirectSubmitPaidOrders;
        }
    }
}
