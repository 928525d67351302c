/*
 * Wraps one ExpectedMatchingRuleItem as a PromotionExpectedItemWrapper, so its state can be shown
 * and changed through the base properties. The constructor copies name, selection, effect and
 * discount from the item. SetExpectedMatchingRuleItemSelected pushes the wrapper's Selected back
 * to the item, and RefreshState pulls selection, effect and discount from the item again. Values
 * move between the two only when one of these methods is called.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    public class TicketPromotionExpectedItemWrapper : PromotionExpectedItemWrapper
    {
        private ExpectedMatchingRuleItem expectedMatchingRuleItem;

        public TicketPromotionExpectedItemWrapper(ExpectedMatchingRule expectedMatchingRule, ExpectedMatchingRuleItem expectedMatchingRuleItem)
        {
            ExpectedMatchingRule = expectedMatchingRule;
            this.expectedMatchingRuleItem = expectedMatchingRuleItem;

            Name = expectedMatchingRuleItem.RuleName;
            Selected = expectedMatchingRuleItem.Selected;
            OriginalSelected = expectedMatchingRuleItem.Selected;
            Enable = expectedMatchingRuleItem.Effect;
            DiscountAmount = expectedMatchingRuleItem.DiscountMoney;
            DiscountType = expectedMatchingRuleItem.DiscountType;
        }

        public ExpectedMatchingRule ExpectedMatchingRule { get; set; }

        /// <summary>
        /// Only Selected is written back; Enable and DiscountAmount changed on the wrapper never
        /// reach the item.
        /// </summary>
        public void SetExpectedMatchingRuleItemSelected()
        {
            expectedMatchingRuleItem.Selected = Selected;
        }

        /// <summary>
        /// Name, DiscountType and OriginalSelected are not refreshed, so OriginalSelected keeps the
        /// value it had at construction.
        /// </summary>
        public void RefreshState()
        {
            Selected = expectedMatchingRuleItem.Selected;
            Enable = expectedMatchingRuleItem.Effect;
            DiscountAmount = expectedMatchingRuleItem.DiscountMoney;
        }
    }
}
