using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// An expected rule item a composite group fulfilled, with the bind items it used and how
    /// many times each.
    /// </summary>
    [Serializable]
    public class ExpectedMatchedRuleItem
    {
        public ExpectedMatchingRuleItem ExpectedRuleItem { get; set; }

        public Dictionary<ExpectedMatchingBindItem, int> BindItemDict { get; set; } = new Dictionary<ExpectedMatchingBindItem, int>();
    }
}
