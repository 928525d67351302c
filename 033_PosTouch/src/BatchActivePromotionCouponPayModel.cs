/*
 * Request model that adds one batch coupon-code payload to the fields inherited from BaseApiModel.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class BatchActivePromotionCouponPayModel : BaseApiModel
    {
        /// <summary>
        /// 批量使用营销活动的优惠券所携带的参数
        /// </summary>
        public BatchActivePromotionCouponCodeDto batchActivePromotionCouponCodeDto { get; set; }
    }
}
