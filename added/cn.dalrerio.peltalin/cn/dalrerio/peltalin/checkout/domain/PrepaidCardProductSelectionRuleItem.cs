using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// An entity (product, category ...) a prepaid card rule includes or excludes.
    /// </summary>
    [Serializable]
    public class PrepaidCardProductSelectionRuleItem
    {
        public long Uid { get; set; }

        public long RuleUid { get; set; }

        public long EntityKey { get; set; }

        public string EntityType { get; set; }

        public int IncludeType { get; set; }
    }
}
