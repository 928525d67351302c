using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount rule of a third party the order may use.
    /// </summary>
    [Serializable]
    public class ThirdDiscountRule
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public List<ThirdDiscountRuleItem> Items { get; set; }
    }
}
