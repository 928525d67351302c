namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 支付过程状态改变通知
    /// </summary>
    interface INotifyPaymentProcessStateChanged
    {
        /// <summary>
        /// 正在准备支付过程
        /// </summary>
        void OnPreparePaymentProcess();
    }
}
