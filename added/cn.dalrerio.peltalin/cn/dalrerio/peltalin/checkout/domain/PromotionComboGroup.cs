using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A combo (set of products sold at one price) of a promotion rule.
    /// </summary>
    [Serializable]
    public class PromotionComboGroup : PromotionRuleConfiguration
    {
        public long Uid { get; set; }

        public string ComboName { get; set; }

        public decimal ComboPrice { get; set; }

        public string ThirdPartySkuCode { get; set; }
    }
}
