namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Coupon as applied to an order, built by ThirdPartyCouponPrepareV2ResponseModel.BuildCoupon.
    /// </summary>
    public class ThirdPartyCoupon
    {
        /// <summary>
        /// string 第三方优惠券code
        /// </summary>
        public string couponCode { get; set; }

        /// <summary>
        /// int 优惠券类型,1:金额券,2:折扣券,3:套餐券
        /// </summary>
        public int couponType { get; set; }

        /// <summary>
        /// string 优惠券名称
        /// </summary>
        public string couponName { get; set; }

        /// <summary>
        /// int 第三方优惠券的最低消费额
        /// </summary>
        public int minConsume { get; set; }

        /// <summary>
        /// int 第三方优惠券的最高消费额
        /// </summary>
        public int maxConsume { get; set; }

        /// <summary>
        /// decimal 第三方优惠券分摊到的抵扣金额
        /// </summary>
        public decimal couponUseAmount { get; set; }
// ReSharper disable once InconsistentNaming
        public string thirdCouponOrderNo { get; set; }

        /// <summary>
        /// 券核销的份数默认1，有的第三方券需要一张券核销多份
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public int? consumeCount { get; set; }
    }
}
