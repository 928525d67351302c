using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// Which products a promotion lets the cashier choose (gifts, redemptions): all products, or
    /// the listed products, categories and tags, less the excepted ones. Held in no part; written
    /// from the shoppingcart module's gift and redemption editors.
    /// </summary>
    [Serializable]
    public class PromotionProductSelectionRule
    {
        public long Uid { get; set; }

        public bool IncludeAll { get; set; }

        public List<long> IncludeProductUids { get; set; }

        public List<long> IncludeCategoryUids { get; set; }

        public List<long> IncludeTagUids { get; set; }

        public List<long> ExceptProductUids { get; set; }

        public List<long> ExceptCategoryUids { get; set; }

        public List<long> ExceptTagUids { get; set; }
    }
}
