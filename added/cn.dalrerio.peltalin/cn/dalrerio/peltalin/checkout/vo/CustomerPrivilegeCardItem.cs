using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One item (a right) of a customer privilege card.
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardItem
    {
        /// <summary>
        /// The rule item (of the card's rule) this card item was issued from.
        /// </summary>
        public void setRuleItem(object ruleItem)
        {
            RuleItem = ruleItem;
        }

        public long id { get; set; }

        public long uid { get; set; }

        public long cardUid { get; set; }

        public long targetRuleUid { get; set; }

        public int type { get; set; }

        public DateTime? avaliableStartTime { get; set; }

        public DateTime? avaliableEndTime { get; set; }

        public int? avaliableTimes { get; set; }

        public int usageLimitTimes { get; set; }

        public int usageLimitType { get; set; }

        public object RuleItem { get; set; }
    }
}
