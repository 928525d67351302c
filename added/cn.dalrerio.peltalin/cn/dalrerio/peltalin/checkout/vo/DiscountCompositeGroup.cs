using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.discount;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One use of a discount rule on the basket (e.g. the whole-order discount, or one combo
    /// matched twice): its model, how many times it was used, and the composites it put on the
    /// basket items. Creating a group adds it to the result.
    /// </summary>
    [Serializable]
    public class DiscountCompositeGroup
    {
        private readonly List<DiscountComposite> discountComposites = new List<DiscountComposite>();

        public DiscountCompositeGroup(DiscountResult result, DiscountModel discountModel)
        {
            DiscountModel = discountModel;
            if (result != null)
            {
                result.addDiscountCompositeGroup(this);
            }
        }

        public DiscountModel DiscountModel { get; private set; }

        public int UseCount { get; private set; }

        public List<ExpectedMatchedRuleItem> ExpectedRuleItems { get; set; } = new List<ExpectedMatchedRuleItem>();

        public IList<DiscountComposite> DiscountComposites
        {
            get { return discountComposites; }
        }

        public void addUseCount(int count)
        {
            UseCount += count;
        }

        internal void addDiscountComposite(DiscountComposite discountComposite)
        {
            discountComposites.Add(discountComposite);
        }

        /// <summary>
        /// Money the group's items still cost after the group's discounts: the credential money of
        /// each composite less its discount money (only composites on that subject when one is given).
        /// </summary>
        public decimal getTotalMoney(SubjectType? subjectType = null)
        {
            return discountComposites
                .Where(o => subjectType == null || o.SubjectType == subjectType)
                .Sum(o => (o.CredentialMoney ?? 0M) - (o.DiscountMoney ?? 0M));
        }

        public decimal getDiscountMoney()
        {
            return discountComposites.Sum(o => o.DiscountMoney ?? 0M);
        }

        /// <summary>
        /// How many times the cashier expected the rule: the match count of the bind items the group
        /// used, or the use count when it fulfilled no expectation.
        /// </summary>
        public decimal getExpectedQuantity()
        {
            int expected = ExpectedRuleItems.SelectMany(o => o.BindItemDict.Keys).Sum(o => o.MatchCount);
            return expected > 0 ? expected : UseCount;
        }
    }
}
