/*
 * Response to a coupon cancel call, holding one cancel result per coupon.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ThirdPartyCouponCancelV2ResponseModel
    {
        /// <summary>
        /// 每个券的取消结果
        /// </summary>
        public List<ThirdPartyCouponCancelInfo> CancelCouponInfoList { get; set; }
    }
}
