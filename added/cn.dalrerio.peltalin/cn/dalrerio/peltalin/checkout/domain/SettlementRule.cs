using System;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A settlement (discount) rule of the store: its uid, the name shown and the kind of discount
    /// it stands for (a promotion type name such as "PromotionProductRedemption").
    /// </summary>
    [Serializable]
    public class SettlementRule
    {
        public long Uid { get; set; }

        public string DiscountName { get; set; }

        public string DiscountType { get; set; }
    }
}
