using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠券信息
    /// </summary>
    public class PeltaLinCouponInfo
    {
        /// <summary>
        /// 优惠券来源类型。1-号码登录；2-主播券码
        /// </summary>
        public int SourceType { get; set; }
        /// <summary>
        /// 优惠券模板信息
        /// </summary>
        public PromotionCoupon PromotionCoupon { get; set; }
        /// <summary>
        /// 一码多券
        /// </summary>
        public IEnumerable<PromotionCoupon> OneCodeMultiCoupons { get; set; }
        /// <summary>
        /// 新增的优惠券
        /// </summary>
        public bool NewAddCoupon { get; set; } = true;
    }
}
