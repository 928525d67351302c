namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Card query request, identified by card number and pay method code.
    /// </summary>
    public class UnifiedPaymentPayCardQueryRequestModel : BaseApiModel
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

    /// <summary>
    /// Card result holding the balance, the pay method code and the card number.
    /// </summary>
    public class PayCardDTO
    {
        /// <summary>
        /// 余额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 支付方式编号
        /// </summary>
        public int paymethodCode { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo { get; set; }

        /// <summary>
        /// Card state code ("0" usable; PayCard maps the others).
        /// </summary>
        public string status { get; set; }
    }

}
