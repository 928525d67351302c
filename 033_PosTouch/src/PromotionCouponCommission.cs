namespace PosTouch
{
    using PeltaLin;
    using System;

    /// <summary>
    /// Coupon commission record. enable is an integer flag.
    /// </summary>
    [Serializable]
    internal class PromotionCouponCommission
    {
        public long UId { get; set; }

        public string couponTemplate { get; set; }

        public int enable { get; set; }
    }
}
