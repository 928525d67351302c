namespace PosTouch
{
    /// <summary>
    /// 使用积分兑换
    /// </summary>
    internal enum EXCHANGETYPEENUM
    {
        /// <summary>
        /// 无
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 现金抵用
        /// </summary>
        EXCHANGE_MONEY_DISCOUNT = 1,
        /// <summary>
        /// 指定商品
        /// </summary>
        EXCHANGE_PRODUCT_DISCOUNT =2,
    }
}
