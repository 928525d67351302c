namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 选择支付方式模式
    /// </summary>
    public enum PaymentSelectionMode
    {
        /// <summary>
        /// 默认模式
        /// 优先以默认的支付方式选择模式选择支付方式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 弹出支付方式选择框
        /// </summary>
        ShowDialog = 1
    }
}
