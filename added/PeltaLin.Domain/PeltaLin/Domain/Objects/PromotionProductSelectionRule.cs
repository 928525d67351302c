using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Which products a promotion applies to: products, categories, brands and tags included or
    /// excluded by uid. IsHistory marks a rule kept only for old orders.
    /// </summary>
    [Serializable]
    public partial class PromotionProductSelectionRule
    {
        public bool IsHistory { get; set; }
        public List<long> IncludeProductUids { get; set; }
        public List<long> ExceptProductUids { get; set; }
        public List<long> IncludeCategoryUids { get; set; }
        public List<long> ExceptCategoryUids { get; set; }
        public List<long> IncludeBrandUids { get; set; }
        public List<long> ExceptBrandUids { get; set; }
        public List<long> IncludeTagUids { get; set; }
        public List<long> ExceptTagUids { get; set; }
    }
}
