namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付过程(特殊)
    /// </summary>
    public interface IFastPaymentProcess : IPaymentProcess
    {
        /// <summary>
        /// 快捷现金支付是否启用
        /// </summary>
        bool IsFastPayByCashEnabled { get; set; }

        /// <summary>
        /// 快捷现金支付扫码字符串
        /// </summary>
        string ScanCode { get; set; }
    }
}
