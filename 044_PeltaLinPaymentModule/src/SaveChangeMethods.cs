namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 保存找零的方式
    /// </summary>
    public enum SaveChangeMethods
    {
        /// <summary>
        /// 以所有币种保存
        /// </summary>
        All = 0,

        /// <summary>
        /// 以最小币种单位保存
        /// </summary>
        SmallChange = 1
    }
}
