namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付效果自动选择接口
    /// </summary>
    interface IPaymentAutoSelectable
    {
        /// <summary>
        /// 尝试自动选择
        /// </summary>
        /// <returns></returns>
        bool AutoSelect();
    }
}
