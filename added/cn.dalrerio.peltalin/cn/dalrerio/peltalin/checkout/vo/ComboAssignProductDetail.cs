using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A combo group a coupon project of a third-party rule covers, with the quantity it covers.
    /// </summary>
    [Serializable]
    public class ComboAssignProductDetail
    {
        public long comboGroupUid { get; set; }

        public decimal? quantity { get; set; }
    }
}
