using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Redemption result for the whole order, with one entry per coupon in consumeInfo.
    /// </summary>
    public class ThirdPartyCouponConsumeV2ResponseModel
    {
        /// <summary>
        /// string 优惠类型
        /// </summary>
        public string DiscountType { get; set; }

        /// <summary>
        /// string 优惠code
        /// </summary>
        public string DiscountCode { get; set; }

        /// <summary>
        /// string 本地订单号
        /// </summary>
        public string LocalOrderNo { get; set; }

        /// <summary>
        /// string 团购详情
        /// </summary>
        public string CouponGroupName { get; set; }

        /// <summary>
        /// 每个券的核销结果
        /// </summary>
        public List<ThirdPartyCouponConsumeV2ResponseInfo> consumeInfo { get; set; }
    }
}
