using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A coupon code held by a customer.
    /// </summary>
    [Serializable]
    public class CouponCode
    {
        public string code { get; set; }
        public long promotionCouponUid { get; set; }
        public int sourceType { get; set; }
    }
}
