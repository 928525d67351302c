namespace PeltaLin.Domain.Objects
{
    public partial class PromotionCoupon
    {
        /// <summary>
        /// The discount the coupon gave on a held (pending) order, kept in the coupon's JSON with the
        /// held order's coupon cost (PendingOrderCouponCost.PromotionCouponStr); read when paid held
        /// orders are merged into one payment.
        /// </summary>
        public PendingOrderPromotionCouponUsedInfo UsedCouponDiscountInfo { get; set; }
    }
}
