namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 退款接口
    /// </summary>
    interface IRefundOrder
    {
        /// <summary>
        /// 异步退出交易
        /// </summary>
        void ExitTransactionAsync();
    }
}
