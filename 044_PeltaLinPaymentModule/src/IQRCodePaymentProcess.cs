namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付过程(特殊)
    /// </summary>
    public interface IQRCodePaymentProcess : IPaymentProcess
    {
       /// <summary>
       /// 当前付款方式使用哪个二维码进行扫码支付
       /// </summary>
        int PaymentCode { get; set; }
    }
}
