using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A prepaid card offered for the order: the amount to use, its balance and rule, and after the calculation the amount it can and does pay.
    /// </summary>
    [Serializable]
    public class PrepaidCard
    {
        public long Uid { get; set; }

        public long RuleUid { get; set; }

        public decimal UseAmount { get; set; }

        public decimal Balance { get; set; }

        public cn.dalrerio.peltalin.checkout.domain.PrepaidCardRule PrepaidCardRule { get; set; }

        public decimal? CanUseAmount { get; set; }

        public decimal? RealUseAmount { get; set; }
    }
}
