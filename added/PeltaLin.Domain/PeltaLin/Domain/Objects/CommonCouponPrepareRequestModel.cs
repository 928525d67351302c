using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通用【预核销】优惠券入参 (thirdPartyCoupon/prepare): the scanned coupon code with the order it
    /// is to pay. The services move the fee lines of paymentProducts into serviceFee, siteFee and
    /// nullBarcodeProductFee before sending.
    /// </summary>
    [Serializable]
    public class CommonCouponPrepareRequestModel : BaseApiModel
    {
        public string couponCode { get; set; }
        public string payMethodCode { get; set; }
        public decimal? orderAmount { get; set; }
        public string orderNo { get; set; }
        public IEnumerable<PaymentProduct> paymentProducts { get; set; }
        public IEnumerable<PromotionComboGroupInfo> promotionComboGroupInfos { get; set; }
        public decimal serviceFee { get; set; }
        public decimal siteFee { get; set; }
        public decimal nullBarcodeProductFee { get; set; }
    }
}
