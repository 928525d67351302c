using System;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A promotion rule as the checkout reads it.
    /// </summary>
    [Serializable]
    public class PromotionRule
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public int UseType { get; set; }
    }
}
