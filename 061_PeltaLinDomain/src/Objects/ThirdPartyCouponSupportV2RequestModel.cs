/*
 * Request about coupon support for one third-party payment method code.
 */
namespace PeltaLin.Domain.Objects
{
    public class ThirdPartyCouponSupportV2RequestModel : BaseApiModel
    {
        /// <summary>
        /// 第三方支付操作码
        /// </summary>
        public string payMethodCode { get; set; }
    }
}
