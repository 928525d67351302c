using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A coupon the checkout could not use, with the reason; OverCount is how many were given beyond the usable count.
    /// </summary>
    [Serializable]
    public class UnusedCouponItem
    {
        public string Code { get; set; }
        public string RuleName { get; set; }
        public string Reason { get; set; }
        public int OverCount { get; set; }
    }
}
