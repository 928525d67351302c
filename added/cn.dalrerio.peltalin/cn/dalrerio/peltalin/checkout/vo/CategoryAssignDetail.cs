using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A product category a coupon project of a third-party rule covers, with the quantity it covers.
    /// </summary>
    [Serializable]
    public class CategoryAssignDetail
    {
        public long categoryUid { get; set; }

        public decimal? quantity { get; set; }
    }
}
