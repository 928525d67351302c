using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 库存检查明细
    /// </summary>
    internal class ProductStockCheckItem
    {
        /// <summary>
        /// 初始化库存检查明细
        /// </summary>
        public ProductStockCheckItem()
        {
            // Items are displayed by default.
            IsDisplay = true;
        }

        /// <summary>
        /// 商品UID
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 商品实体
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// 请求数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 请求单位UID
        /// </summary>
        public long UnitUid { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; }
    }
}
