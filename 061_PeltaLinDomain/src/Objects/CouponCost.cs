/*
 * Groups a scanned code string with its matched CouponCode and PromotionCoupon, an optional
 * further set of PromotionCoupon objects, and a used flag.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class CouponCost
    {
        public string ScanCode { get; set; }

        public CouponCode CouponCode { get; set; }
        public PromotionCoupon PromotionCoupon { get; set; }

        public IEnumerable<PromotionCoupon> OneCodeMultiCoupons { get; set; }

        public bool IsUsed { get; set; }
 
    }
}
