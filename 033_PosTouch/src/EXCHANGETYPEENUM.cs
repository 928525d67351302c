namespace PosTouch
{
    internal enum EXCHANGETYPEENUM
    {
        /// <summary>
        /// 未设置自动使用使用兑换券
        /// </summary>
        NONE,
        /// <summary>
        /// 按整单折扣
        /// </summary>
        EXCHANGE_MONEY_DISCOUNT,
        /// <summary>
        /// 按单品折扣
        /// </summary>
        EXCHANGE_PRODUCT_DISCOUNT,
        /// <summary>
        /// Value 3 covers the case where either the whole-order discount or the single-product
        /// discount may apply.
        /// </summary>
        EXCHANGE_PRODUCT_DISCOUNT_OR_EXCHANGE_MONEY_DISCOUNT
    }
}
