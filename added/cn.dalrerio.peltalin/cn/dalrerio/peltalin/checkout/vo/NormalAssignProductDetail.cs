using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A product (by barcode) a coupon project of a third-party rule covers, with the quantity it covers (none: all).
    /// </summary>
    [Serializable]
    public class NormalAssignProductDetail
    {
        public string barcode { get; set; }

        public decimal? quantity { get; set; }
    }
}
