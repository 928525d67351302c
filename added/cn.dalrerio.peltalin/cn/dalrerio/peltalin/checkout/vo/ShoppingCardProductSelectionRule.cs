using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Which products a shopping card pays for.
    /// </summary>
    [Serializable]
    public class ShoppingCardProductSelectionRule
    {
        public long Uid { get; set; }

        public int IsIncludeAll { get; set; }

        public List<ShoppingCardProductSelectionRuleItem> Items { get; set; }
    }
}
