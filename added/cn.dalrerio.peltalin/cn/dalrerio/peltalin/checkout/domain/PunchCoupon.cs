using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A coupon the checkout issues with the order: its code and the promotion coupon it is of.
    /// </summary>
    [Serializable]
    public class PunchCoupon
    {
        public string Code { get; set; }

        public PromotionCoupon PromotionCoupon { get; set; }
    }
}
