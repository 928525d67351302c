using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A promotion rule the basket nearly matches (see ExpectedMatchingRuleItemReason).
    /// </summary>
    [Serializable]
    public class ExpectedMatchingRule
    {
    }
}
