namespace PosTouch
{
    using PeltaLin;
    using System;

    /// <summary>
    /// Single coupon code issued under a commission.
    /// </summary>
    [Serializable]
    internal class PromotionCouponCode
    {
        public long Id { get; set; }

        public long CommissionUId { get; set; }

        public string Code { get; set; }

        internal string CouponTemplate { get; set; }
    }
}
