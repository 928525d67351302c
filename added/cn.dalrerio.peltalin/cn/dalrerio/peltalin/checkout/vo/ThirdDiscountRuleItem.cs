using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One item of a third-party discount rule.
    /// </summary>
    [Serializable]
    public class ThirdDiscountRuleItem
    {
        public long Uid { get; set; }

        public string discountType { get; set; }
    }
}
