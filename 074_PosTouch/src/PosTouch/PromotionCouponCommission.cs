/*
 * Serializable record of a coupon template string with an enable flag, keyed by UId.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class PromotionCouponCommission
    {
        public long UId { get; set; }

        public string couponTemplate { get; set; }

        public int enable { get; set; }

    }
}
