namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付自动折扣接口，这个主要是用于支付效果上添加折扣相关的功能
    /// </summary>
    public interface IAutoDiscount
    {
        /// <summary>
        /// 检查是否可以自动折扣
        /// </summary>
        /// <returns>是否改变了支付</returns>
        bool CheckDiscount();
    }

}
