using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One combination of coupons the checkout found usable together, with the discount it gives.
    /// </summary>
    [Serializable]
    public class CombineResult
    {
        public List<Coupon> Coupons { get; set; } = new List<Coupon>();

        public decimal DiscountAmount { get; set; }
    }
}
