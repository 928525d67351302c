namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Starts at 1, so Stocktaking is 2 here but 3 in ProductFromTypeEnum; same names do not mean
    /// equal numbers across the two.
    /// </summary>
    public enum ProductRequestInventoryEnum {
        /// <summary>
        /// 前台进货
        /// </summary>
        PurchaseStock = 1,
        /// <summary>
        /// 盘点
        /// </summary>
        Stocktaking,
        /// <summary>
        /// 订货
        /// </summary>
        RequestProduct,
        /// <summary>
        /// 调货
        /// </summary>
        Transfer,
        /// <summary>
        /// 报损
        /// </summary>
        DiscardInventory
    }
}
