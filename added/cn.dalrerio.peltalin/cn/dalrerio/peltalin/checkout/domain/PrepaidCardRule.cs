using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// The rule of a prepaid card: which products it pays for and whether customer discount still applies.
    /// </summary>
    [Serializable]
    public class PrepaidCardRule
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public bool EnjoyCustomerDiscount { get; set; }

        public List<PrepaidCardProductSelectionRuleItem> Items { get; set; }
    }
}
