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

        /// <summary>
        /// The platform's local order no. of the consumed coupon (payments are grouped by it).
        /// </summary>
        public string LocalOrderNo { get; set; }

        /// <summary>
        /// The payment discount of the coupon, as the coupon payment books it (its business amount
        /// is the discount plus the book amount).
        /// </summary>
        public PaymentDiscount BuildPaymentDiscount()
        {
            var item = CommonCouponItem;
            if (item == null) return null;
            return new PaymentDiscount
            {
                type = item.type,
                discountType = item.discountType,
                discountCode = item.discountCode,
                discountAmount = item.discountAmount,
                discountInfo = item.DiscountInfo,
                DiscountProducts = item.DiscountInfoList,
                discountName = item.couponName,
                discountGroupName = item.couponGroupName,
                discountTimes = Quantity,
                bookAmount = item.bookAmount,
                couponBusiAmount = item.discountAmount + item.bookAmount
            };
        }
    }
}
