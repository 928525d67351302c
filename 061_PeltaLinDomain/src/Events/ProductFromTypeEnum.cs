namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Numbering starts at 1, so 0 matches no member: AddInventory is 2, Stocktaking 3,
    /// RequestProduct 4, Transfer 5, DiscardInventory 6, ShoppingCart 7.
    /// </summary>
    public enum ProductFromTypeEnum {
        /// <summary>
        ///  商品列表
        /// </summary>
        ProductList = 1,
        /// <summary>
        /// 新增进货单
        /// </summary>
        AddInventory,
        /// <summary>
        /// 盘点进销存商品
        /// </summary>
        Stocktaking,
        /// <summary>
        /// 前台订货
        /// </summary>
        RequestProduct,
        /// <summary>
        /// 前台调货
        /// </summary>
        Transfer,
        /// <summary>
        ///  报损
        /// </summary>
        DiscardInventory,
        /// <summary>
        /// 购物车
        /// </summary>
        ShoppingCart,
        Use_Ticket,
    }
}
