using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通用【预核销】优惠券返回 (thirdPartyCoupon/prepare): the coupon found for the scanned code.
    /// </summary>
    [Serializable]
    public class CommonCouponPrepareResponseModel : ApiResult
    {
        public CommonCouponItem result { get; set; }
    }
}
