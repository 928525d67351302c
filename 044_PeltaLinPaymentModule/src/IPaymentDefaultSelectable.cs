namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支持设置默认选择
    /// </summary>
    interface IPaymentDefaultSelectable
    {
        /// <summary>
        /// 尝试选择
        /// </summary>
        bool TrySelect();
    }
}
