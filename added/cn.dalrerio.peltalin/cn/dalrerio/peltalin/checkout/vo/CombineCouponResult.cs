using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A chosen coupon combination and the rule expectation it gives the basket.
    /// </summary>
    [Serializable]
    public class CombineCouponResult
    {
        public ExpectedMatchingRule ExpectRule { get; set; }
    }
}
