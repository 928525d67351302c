namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 轮询支付
    /// </summary>
    interface IPollingPayment
    {
        /// <summary>
        /// 是否支持轮询支付
        /// </summary>
        bool IsSupported { get; }
    }
}
