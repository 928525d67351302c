/*
 * Builds the ticket's list of discounts from a DiscountResult. Each composite group becomes one
 * DiscountAnalysis only when its model type maps to an activity type and it took a non-zero
 * amount. The whole-order discount and the shipping fee are the only model types that map, so
 * groups of any other model are left out.
 */
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Lists the discounts of an order for its ticket, one per rule use (composite group): the
    /// activity, its rule, the times used and the money.
    /// </summary>
    public class DiscountAnalysor
    {
        private readonly DiscountContext context;

        private readonly DiscountResult result;

        public DiscountAnalysor(DiscountContext context, DiscountResult result)
        {
            this.context = context;
            this.result = result;
        }

        /// <summary>
        /// Groups of a model with a known activity (the whole-order discount is
        /// ActivityType.WholeOrderDiscount) that took money off.
        /// </summary>
        public List<DiscountAnalysis> analyze()
        {
            var analyses = new List<DiscountAnalysis>();
            foreach (DiscountCompositeGroup group in result.DiscountCompositeGroups)
            {
                ActivityType activityType;
                if (!tryGetActivityType(group.DiscountModel.DiscountModelType, out activityType))
                {
                    continue;
                }
                decimal money = group.getDiscountMoney();
                // Only an amount of exactly zero is dropped; a negative amount is still listed.
                if (money == decimal.Zero)
                {
                    continue;
                }
                // A model without a rule configuration leaves both RuleUid and RuleUserId null.
                var rule = group.DiscountModel.PromotionRuleConfiguration?.PromotionRule;
                // The offset sums the DiscountMoney of the composites flagged IsOpenIncome and
                // counts a null amount as 0: composites of 3 (open), null (open) and 2 (not open)
                // give 3.
                analyses.Add(new DiscountAnalysis
                {
                    ActivityName = DiscountDisplayor.getDisplayName(group.DiscountModel),
                    ActivityType = activityType,
                    RuleUid = rule?.Uid,
                    RuleUserId = rule == null ? (int?)null : (int)rule.UserId,
                    UsedTimes = group.UseCount,
                    DiscountAmount = money,
                    BusiDiscountMoneyOfFinaOffset = group.DiscountComposites.Where(o => o.IsOpenIncome).Sum(o => o.DiscountMoney ?? 0M)
                });
            }
            return analyses;
        }

        /// <summary>
        /// Returns false, with the enum's default value, for a model type that has no activity type
        /// here.
        /// </summary>
        private static bool tryGetActivityType(DiscountModelType modelType, out ActivityType activityType)
        {
            switch (modelType)
            {
                case DiscountModelType.ENTIRE_DISCOUNT:
                    activityType = ActivityType.WholeOrderDiscount;
                    return true;
                case DiscountModelType.SHIPPING_FEE:
                    activityType = ActivityType.物流运费;
                    return true;
                default:
                    activityType = default(ActivityType);
                    return false;
            }
        }
    }
}
