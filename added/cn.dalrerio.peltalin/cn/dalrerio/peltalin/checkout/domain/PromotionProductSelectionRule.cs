using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// Which products a promotion lets the cashier choose (gifts, redemptions): all products, or
    /// the listed products, categories, brands and tags, less the excepted ones; IsHistory marks a rule
    /// kept only for old orders. Held in no part; written from the shoppingcart module's gift and
    /// redemption editors and the product query that lists the products of a rule.
    /// </summary>
    [Serializable]
    public class PromotionProductSelectionRule
    {
        public long Uid { get; set; }

        public bool IncludeAll { get; set; }

        public bool IsHistory { get; set; }

        public List<long> IncludeProductUids { get; set; }

        public List<long> IncludeCategoryUids { get; set; }

        public List<long> IncludeTagUids { get; set; }

        public List<long> IncludeBrandUids { get; set; }

        public List<long> ExceptBrandUids { get; set; }

        public List<long> ExceptProductUids { get; set; }

        public List<long> ExceptCategoryUids { get; set; }

        public List<long> ExceptTagUids { get; set; }
    }
}
