/*
 * Carries the original coupon codes submitted together for one batch validation request.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class PromotionCouponBatchValidateRequest : BaseApiModel
    {
        /// <summary>
        /// (原始优惠券码，原始抖音券码，原始美团券码，原始餐饮卡码)
        /// 批量验券请求的券码结合
        /// </summary>
        public List<string> codes { get; set; }
    }
}
