using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount rule of a third party the order may use.
    /// </summary>
    [Serializable]
    public class ThirdDiscountRule
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public List<ThirdDiscountRuleItem> Items { get; set; }

        // A platform's bill-pay ("买单") rule as the payment module hands it to the checkout
        // (MeiTuanMaiDanPayment.BuildThirdDiscountRules): its coupons and, per coupon project, the
        // goods each may cover.
        public string discountType { get; set; }

        public int discountCode { get; set; }

        public string localOrderNo { get; set; }

        public string couponGroupName { get; set; }

        public List<ThirdDiscountCoupon> maiDanCouponItemInfoList { get; set; }

        public List<ThirdDiscountRuleItem> assignInfoList { get; set; }
    }
}
