/*
 * JsonResult subtype that adds one auto-property holding a single PromotionCoupon, which is null
 * until set.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkPromotionCouponResult : JsonResult
    {
        public PromotionCoupon SdkPromotionCoupon
        {
            get;set;
        }
    }
}
