namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Payment view models that can consume automatically; AutoCost returns whether that succeeded.
    /// </summary>
    public interface IAutoCostPaymentViewModel
    {
        /// <summary>
        /// 自动消费
        /// </summary>
        /// <returns></returns>
        bool AutoCost();
    }
}
