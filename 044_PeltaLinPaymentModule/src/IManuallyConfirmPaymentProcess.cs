namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付过程(手动确认支付过程)
    /// </summary>
    interface IManuallyConfirmPaymentProcess
    {
        /// <summary>
        /// 是否支持手动确认支付
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// 是否可以执行
        /// </summary>
        bool CanExecute { get; }

        /// <summary>
        /// 执行手动确认支付过程
        /// </summary>
        /// <returns></returns>
        bool Execute(out string msg);
    }
}
