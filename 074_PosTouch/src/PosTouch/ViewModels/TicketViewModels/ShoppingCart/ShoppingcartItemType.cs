namespace PosTouch.ViewModels.TicketViewModels.ShoppingCart
{
    #region 购物车商品类型

    /// <summary>
    /// ComboGroup is 0, so an unset item type reads as a group, not a Product. Reordering renumbers
    /// every member.
    /// </summary>
    public enum ShoppingcartItemType
    {
        /// <summary>
        /// 组，主要用于促销
        /// </summary>
        ComboGroup,

        /// <summary>
        /// 普通商品
        /// </summary>
        Product,

        /// <summary>
        /// 单品类
        /// </summary>
        WeightProduct,

        /// <summary>
        /// 计时类
        /// </summary>
        TimingProduct,

        /// <summary>
        /// 计次类
        /// </summary>
        PassProduct
    }

    #endregion
}
