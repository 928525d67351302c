using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A coupon (code) the customer gives or holds: for the order's credential, or offered to the coupon combination search.
    /// </summary>
    [Serializable]
    public class Coupon
    {
        public string Code { get; set; }

        public DateTime? ExpiredDate { get; set; }

        public long PromotionCouponUid { get; set; }

        /// <summary>
        /// Price paid for a third-party coupon (pay amount plus platform amount), if any.
        /// </summary>
        public decimal? Price { get; set; }

        public string SourceType { get; set; }

        public cn.dalrerio.peltalin.checkout.domain.PromotionCoupon PromotionCoupon { get; set; }
    }
}
