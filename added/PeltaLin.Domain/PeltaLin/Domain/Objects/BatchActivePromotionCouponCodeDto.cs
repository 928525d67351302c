using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 批量使用营销活动的优惠券所携带的参数 (sent inside SubimtBatchActivePromotionCouponCode).
    /// No caller reads or sets a member of it.
    /// </summary>
    [Serializable]
    public class BatchActivePromotionCouponCodeDto
    {
    }
}
