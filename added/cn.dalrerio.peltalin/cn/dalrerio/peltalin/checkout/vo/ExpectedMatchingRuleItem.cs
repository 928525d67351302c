using System;
using System.Collections.Generic;
using System.Linq;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One expected promotion rule (by model type and rule uid) and the groups of basket lines
    /// bound to it.
    /// </summary>
    [Serializable]
    public class ExpectedMatchingRuleItem
    {
        public ExpectedMatchingRuleItem(DiscountModelType discountType, long ruleUid)
        {
            DiscountType = discountType;
            RuleUid = ruleUid;
        }

        public DiscountModelType DiscountType { get; set; }

        public long RuleUid { get; set; }

        public ExpectedMatchingRuleItemReason Reason { get; set; }

        /// <summary>
        /// Name of the expected rule, as shown to the cashier.
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// True while the cashier wants the rule applied.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// True when the last calculation applied the rule, and the money it took off.
        /// </summary>
        public bool Effect { get; set; }

        public decimal DiscountMoney { get; set; }

        public PropertyBag PropertyBag { get; set; } = new PropertyBag();

        public List<ExpectedMatchingBindItem> BindItems { get; set; } = new List<ExpectedMatchingBindItem>();

        /// <summary>
        /// The bind item of this rule item that is the given one or binds the same basket lines
        /// (batch, product and quantity), or null.
        /// </summary>
        public ExpectedMatchingBindItem matchBindItem(ExpectedMatchingBindItem bindItem)
        {
            return BindItems.FirstOrDefault(o => ReferenceEquals(o, bindItem) || o.SameBasketItems(bindItem));
        }
    }
}
