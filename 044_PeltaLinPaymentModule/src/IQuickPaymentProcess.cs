namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付过程(扩展)
    /// </summary>
    public interface IQuickPaymentProcess : IPaymentProcess
    {
        /// <summary>
        /// 当前付款方式使用哪个二维码进行扫码支付
        /// </summary>
        int? PaymentCode { get; set; }
    }
}
