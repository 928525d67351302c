using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Turns a result into the discount lines shown for the order, one per rule use (composite
    /// group) that took money off, and takes back a discount the cashier disables.
    /// </summary>
    public class DiscountDisplayor
    {
        public static readonly DiscountDisplayor Instance = new DiscountDisplayor();

        public List<DiscountDisplayItem> getDisplays(DiscountContext context, DiscountResult result)
        {
            var items = new List<DiscountDisplayItem>();
            foreach (DiscountCompositeGroup group in result.DiscountCompositeGroups)
            {
                decimal money = group.getDiscountMoney();
                if (money == decimal.Zero)
                {
                    continue;
                }
                items.Add(new DiscountDisplayItem
                {
                    DiscountModelType = group.DiscountModel.DiscountModelType,
                    PromotionRuleUid = group.DiscountModel.PromotionRuleConfiguration?.PromotionRule?.Uid,
                    DisplayName = getDisplayName(group.DiscountModel),
                    DisplayType = (int)getDisplayType(group.DiscountModel),
                    UsedTimes = group.UseCount,
                    Operable = group.DiscountModel.DiscountModelType == DiscountModelType.ENTIRE_DISCOUNT,
                    DiscountMoney = money
                });
            }
            return items;
        }

        internal static string getDisplayName(DiscountModel model)
        {
            string ruleName = model.PromotionRuleConfiguration?.PromotionRule?.Name;
            if (!string.IsNullOrEmpty(ruleName))
            {
                return ruleName;
            }
            if (model.DiscountModelType == DiscountModelType.MANUAL_DISCOUNT)
            {
                return "单品折扣";
            }
            return model.DiscountModelType == DiscountModelType.ENTIRE_DISCOUNT ? "整单折扣" : model.DiscountModelType.ToString();
        }

        /// <summary>
        /// The whole-order discount is shown as the order discount (its rate is the cashier's);
        /// other models by their own discount type where one is named alike, else NONE.
        /// </summary>
        private static DiscountType getDisplayType(DiscountModel model)
        {
            if (model.DiscountModelType == DiscountModelType.ENTIRE_DISCOUNT)
            {
                return DiscountType.OrderDiscount;
            }
            DiscountType type;
            return System.Enum.TryParse(model.DiscountModelType.ToString(), out type) ? type : DiscountType.NONE;
        }

        /// <summary>
        /// Disabling the whole-order discount sets the context's EntireDiscount back to 100 (full
        /// price), so the next calculation gives none. Other discounts have no switch in the context.
        /// </summary>
        public void handleDisableItem(DiscountContext context, DiscountDisplayItem discountItem)
        {
            if (context == null || discountItem == null)
            {
                return;
            }
            if (discountItem.DiscountModelType == DiscountModelType.ENTIRE_DISCOUNT)
            {
                context.EntireDiscount = 100M;
            }
        }
    }
}
