namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Which product change a notice reports: added, updated or deleted.
    /// </summary>
    public enum SendInfoMonitorType
    {
        /// <summary>
        /// 新增商品时的监听
        /// </summary>
        AddProduct,

        /// <summary>
        /// 更新商品时的监听
        /// </summary>
        UpdateProduct,

        /// <summary>
        /// 删除商品时的监听
        /// </summary>
        DeleteProduct
    }
}
