namespace PosTouch.ViewModels.Ticket.ShoppingCart
{
    /// <summary>
    /// 购物车项类型
    /// </summary>
    public enum ShoppingcartItemType
    {
        /// <summary>
        /// 组合分组
        /// </summary>
        ComboGroup,
        /// <summary>
        /// 产品
        /// </summary>
        Product,
        /// <summary>
        /// 称重产品
        /// </summary>
        WeightProduct,
        /// <summary>
        /// 计时产品
        /// </summary>
        TimingProduct,
        /// <summary>
        /// 计次
        /// </summary>
        PassProduct
    }
}
