using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One coupon of a third-party bill-pay rule: its prices, what the store takes in, its code and the coupon project it belongs to.
    /// </summary>
    [Serializable]
    public class ThirdDiscountCoupon
    {
        public decimal originalPrice { get; set; }

        public decimal couponBuyPrice { get; set; }

        public decimal realIncome { get; set; }

        public string code { get; set; }

        public string projectId { get; set; }
    }
}
