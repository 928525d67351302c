using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.domain;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// The better results the checkout can offer beside a calculation: with customer points
    /// applied, the scene marketing rules matched, and coupon combinations. The engine holds no
    /// point-exchange, scene-marketing or coupon rule, so points change nothing (the result
    /// itself), nothing is matched (null) and no coupon combination gives a discount.
    /// </summary>
    [Serializable]
    public class DiscountOptimization
    {
        private readonly DiscountResult discountResult;

        public DiscountOptimization(DiscountResult discountResult)
        {
            this.discountResult = discountResult;
        }

        public DiscountResult ApplyingCustomerPoint
        {
            get { return discountResult; }
        }

        public SceneMarketingRuleMatchResult SceneMarketingRuleMatchedBasketItems { get; set; }

        public IEnumerable<CombineResult> getCombineCouponRules(List<Coupon> coupons, out bool isOverLimit)
        {
            isOverLimit = false;
            return new List<CombineResult>();
        }
    }
}
