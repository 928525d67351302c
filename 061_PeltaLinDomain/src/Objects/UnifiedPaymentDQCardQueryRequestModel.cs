/*
 * Request carrying a card number and payment method code for a card query, with no logic.
 */
namespace PeltaLin.Domain.Objects
{
    public class UnifiedPaymentDQCardQueryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo { get; set; }

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public int paymethodCode { get; set; }
    }
}
