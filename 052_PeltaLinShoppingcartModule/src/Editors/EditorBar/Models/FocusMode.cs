namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models
{
    /// <summary>
    /// Values start at 1, so a default of 0 matches no member.
    /// </summary>
    public enum FocusMode
    {
        /// <summary>
        /// 小计
        /// </summary>
        Subtotal = 1,
        /// <summary>
        /// 单价
        /// </summary>
        DiscountedPrice = 2,
        /// <summary>
        /// 折扣
        /// </summary>
        DiscountRate = 3,
    }
}
