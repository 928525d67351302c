using System;
using System.Collections.Generic;
using System.Linq;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The promotion rules the cashier expects the basket to match (combos, fixed-price packages
    /// ...), each with the groups of basket lines bound to it (see ExpectedMatchingRuleItemReason).
    /// </summary>
    [Serializable]
    public class ExpectedMatchingRule
    {
        public List<ExpectedMatchingRuleItem> ExpectedRuleItems { get; set; } = new List<ExpectedMatchingRuleItem>();

        /// <summary>
        /// The item of that model type and rule, added first when there is none.
        /// </summary>
        public ExpectedMatchingRuleItem addIfNotMatch(DiscountModelType discountType, long ruleUid)
        {
            ExpectedMatchingRuleItem item = ExpectedRuleItems.FirstOrDefault(o => o.DiscountType == discountType && o.RuleUid == ruleUid);
            if (item == null)
            {
                item = new ExpectedMatchingRuleItem(discountType, ruleUid);
                ExpectedRuleItems.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Empties the bind items of every item of that model type and returns what was removed,
        /// by item, so that callers can put back the ones they do not rebuild.
        /// </summary>
        public Dictionary<ExpectedMatchingRuleItem, List<ExpectedMatchingBindItem>> clearExpectBindItem(DiscountModelType discountType)
        {
            var removed = new Dictionary<ExpectedMatchingRuleItem, List<ExpectedMatchingBindItem>>();
            foreach (ExpectedMatchingRuleItem item in ExpectedRuleItems.Where(o => o.DiscountType == discountType))
            {
                removed[item] = item.BindItems.ToList();
                item.BindItems.Clear();
            }
            return removed;
        }
    }
}
