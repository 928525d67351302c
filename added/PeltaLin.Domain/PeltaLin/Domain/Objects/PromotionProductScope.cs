using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products a coupon's promotion covers: all products, or the listed products,
    /// categories, tags and brands; Promotion is the promotion itself (a PromotionComboGroup when
    /// the coupon buys a combo).
    /// </summary>
    public class PromotionProductScope
    {
        public object Promotion { get; set; }

        public bool IncludeAll { get; set; }

        public List<long> IncludeProductUids { get; set; } = new List<long>();

        public List<long> IncludeCategoryUids { get; set; } = new List<long>();

        public List<long> IncludeTagUids { get; set; } = new List<long>();

        public List<long> IncludeBrandUids { get; set; } = new List<long>();
    }
}
