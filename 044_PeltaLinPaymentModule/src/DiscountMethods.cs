namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 折退方式
    /// </summary>
    public enum DiscountMethods
    {
        /// <summary>
        /// 减
        /// </summary>
        Deduction = 0,

        /// <summary>
        /// 折扣率
        /// </summary>
        DiscountRate = 1,

        /// <summary>
        /// 改价
        /// </summary>
        ChangePrice = 2
    }
}
