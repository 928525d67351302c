/*
 * Pages of the payment operation screen, from method selection to cash, points, cards and coupons.
 */
namespace PosTouch.ViewModels.Payments
{
    public enum PaymentOpratePageType
    {
        /// <summary>
        /// 付款方式
        /// </summary>
        PaymentSelect,

        RecordPayment,
        CouponSelect,
        Discount,
        CashPayment,
        Point,
        ShoppingCard,
        CashCoupon,
    }
}
