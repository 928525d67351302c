using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 库存检查结果
    /// </summary>
    internal class ProductStockCheckResult
    {
        /// <summary>
        /// 初始化库存检查结果
        /// </summary>
        public ProductStockCheckResult()
        {
            // The list starts empty, never null, so callers can add to it without a check.
            LowStockProducts = new List<Product>();
        }

        /// <summary>
        /// 库存不足是否阻止业务继续
        /// </summary>
        public bool IsBlockWhenLowStock { get; set; }

        /// <summary>
        /// 检查错误消息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 库存不足的商品列表
        /// </summary>
        public List<Product> LowStockProducts { get; set; }
    }
}
