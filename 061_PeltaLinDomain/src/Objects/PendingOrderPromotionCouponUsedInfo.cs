/*
 * Holds five coupon discount amounts for a pending order promotion, copied field by field from a
 * checkout CouponDiscount by Create.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PendingOrderPromotionCouponUsedInfo
    {
        public decimal FaceAmount { get; set; }
        public decimal FinaOffsetAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal BusiDiscountAmount { get; set; }
        public decimal OverflowAmount { get; set; }

        public static PendingOrderPromotionCouponUsedInfo Create(cn.dalrerio.peltalin.checkout.vo.CouponDiscount couponDiscount)
        {
            // A null source gives null rather than an all-zero object, so callers must check the
            // result before reading any amount.
            if (couponDiscount == null)
            {
                return null;
            }

            return new PendingOrderPromotionCouponUsedInfo
            {
                FaceAmount = couponDiscount.FaceAmount,
                FinaOffsetAmount = couponDiscount.FinaOffsetAmount,
                DiscountAmount = couponDiscount.DiscountAmount,
                BusiDiscountAmount = couponDiscount.BusiDiscountAmount,
                OverflowAmount = couponDiscount.OverflowAmount
            };
        }
    }
}
