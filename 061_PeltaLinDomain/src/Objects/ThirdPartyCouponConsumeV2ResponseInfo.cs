using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Redemption result for a single coupon, with the codes actually redeemed, the amounts and how
    /// the coupon is assigned to items.
    /// </summary>
    public class ThirdPartyCouponConsumeV2ResponseInfo
    {
        /// <summary>
        /// string 第三方优惠券code
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// list 实际核销的券番码集合
        /// </summary>
        public List<string> ActualConsumeCodeList { get; set; }

        /// <summary>
        /// int 优惠券类型,1:金额券,2:折扣券,3:套餐券
        /// </summary>
        public int CouponType { get; set; }

        /// <summary>
        /// string 折扣/满减
        /// </summary>
        public string ProductDiscountType { get; set; }

        /// <summary>
        /// string 优惠券名称
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// string 优惠券项目id
        /// </summary>
        public string CouponProjectId { get; set; }

        /// <summary>
        /// 可抵扣的金额
        /// </summary>
        public decimal CouponCanUseAmount { get; set; }

        /// <summary>
        /// decimal 券核销后真实的抵扣金额
        /// </summary>
        public decimal CouponUseAmount { get; set; }

        /// <summary>
        /// decimal 生意金额，根据入账类型，有可能是收入也有可能是成本
        /// </summary>
        public decimal BookAmount { get; set; }

        /// <summary>
        /// decimal 超额金额
        /// </summary>
        public decimal OverflowAmount { get; set; }

        /// <summary>
        /// 本次券记录总抵扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 商品打折信息
        /// </summary>
        public List<ThirdPartyCouponDiscountInfoV2> DiscountInfoList { get; set; }

        /// <summary>
        /// 券指定信息
        /// </summary>
        public ThirdPartyCouponAssignInfo ThirdPartyCouponAssignInfo { get; set; }

        /// <summary>
        /// 多券核销时每张券的核销结果
        /// </summary>
        public List<ThirdPartyCouponV2ConsumeResponseInfo> mulCouponV2ConsumeResponseInfoList { get; set; }
    }
}
