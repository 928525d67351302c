namespace PosTouch._Model
{
    /// <summary>
    /// Values are fixed integers, so persisted or compared numbers must keep these assignments.
    /// </summary>
    public enum ShoppingcartItemBatchAddType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// 活动组合(老逻辑)可以选择多个货品
        /// </summary>
        PromotionComboGroup = 1,
        /// <summary>
        /// AIScan Item
        /// </summary>
        AIScan=2
    }
}
