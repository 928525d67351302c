using System;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// The rule of a shopping card: how long a card stays valid, whether the rule is enabled, and
    /// the promotion rule the card is sold under (always present).
    /// </summary>
    [Serializable]
    public class ShoppingCardRule
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public int DurationInDays { get; set; }

        public int Enable { get; set; }

        public PromotionRule PromotionRule { get; set; } = new PromotionRule();
    }
}
