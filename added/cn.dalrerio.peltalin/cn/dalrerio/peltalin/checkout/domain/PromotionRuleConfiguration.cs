using System;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// What a discount model applies: the promotion rule (and, for a combo, the combo itself, see
    /// PromotionComboGroup) or the customer pass product.
    /// </summary>
    [Serializable]
    public class PromotionRuleConfiguration
    {
        public PromotionRule PromotionRule { get; set; }

        public CustomerPassProduct CustomerPassProduct { get; set; }
    }
}
