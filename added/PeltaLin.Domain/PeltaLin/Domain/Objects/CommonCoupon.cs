using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A third-party coupon used to pay, with the verified coupon item.
    /// </summary>
    [Serializable]
    public class CommonCoupon
    {
        public string CouponCode { get; set; }
        public string CouponOrderNo { get; set; }
        public int CouponType { get; set; }
        public int Quantity { get; set; }
        public decimal DealValue { get; set; }
        public int? PaymethodCode { get; set; }
        public CommonCouponItem CommonCouponItem { get; set; }
    }
}
