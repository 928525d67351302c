using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The discount a used coupon gave: its face amount, the part booked as income (financial
    /// offset) and as business discount, the discount amount, and what was left unused (overflow).
    /// </summary>
    [Serializable]
    public class CouponDiscount
    {
        public CouponDiscount(Coupon coupon)
        {
            Coupon = coupon;
        }

        public Coupon Coupon { get; private set; }

        public decimal FaceAmount { get; set; }

        public decimal FinaOffsetAmount { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal BusiDiscountAmount { get; set; }

        public decimal OverflowAmount { get; set; }

        /// <summary>
        /// What the coupon is worth: its face amount.
        /// </summary>
        public decimal GetCouponAmount()
        {
            return FaceAmount;
        }

        /// <summary>
        /// The part of the coupon the order used: its worth less what was left unused.
        /// </summary>
        public decimal GetEffectiveAmount()
        {
            return GetCouponAmount() - OverflowAmount;
        }
    }
}
