using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// An entity (product, category ...) a shopping card rule includes or excludes.
    /// </summary>
    [Serializable]
    public class ShoppingCardProductSelectionRuleItem
    {
        public long Uid { get; set; }

        public long ProductSelectionRuleUid { get; set; }

        public long EntityKey { get; set; }

        public string EntityType { get; set; }

        public int IncludeType { get; set; }
    }
}
