using System;
using cn.dalrerio.peltalin.checkout.domain;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The kind of discount a rule gives (its DiscountModelType) and, for rule-based promotions,
    /// the rule configuration it applies. A whole-order discount has no configuration.
    /// </summary>
    [Serializable]
    public class DiscountModel
    {
        public DiscountModel(DiscountModelType discountModelType)
            : this(discountModelType, null)
        {
        }

        public DiscountModel(DiscountModelType discountModelType, PromotionRuleConfiguration promotionRuleConfiguration)
        {
            DiscountModelType = discountModelType;
            PromotionRuleConfiguration = promotionRuleConfiguration;
        }

        public DiscountModelType DiscountModelType { get; private set; }

        public PromotionRuleConfiguration PromotionRuleConfiguration { get; private set; }
    }
}
