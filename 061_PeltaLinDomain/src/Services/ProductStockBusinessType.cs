namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 商品库存业务类型
    /// </summary>
    public enum ProductStockBusinessType
    {
        /// <summary>
        /// 调拨
        /// </summary>
        Transfer = 0
    }
}
