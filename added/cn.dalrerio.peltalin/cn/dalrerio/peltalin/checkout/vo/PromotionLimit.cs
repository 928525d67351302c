using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// How often a customer has already used a promotion rule (the limits the rule sets are counted against these).
    /// </summary>
    [Serializable]
    public class PromotionLimit
    {
        public long PromotionRuleUid { get; set; }

        public int UsedTimes { get; set; }
    }
}
