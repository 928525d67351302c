/*
 * Holds the stock settings for one scenario: whether stock is checked, whether low stock blocks
 * checkout, whether unpacking is on, and the stock flow type as a string.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public class ProductStockScenarioRule
    {
        /// <summary>
        /// 是否进行库存校验
        /// </summary>
        public bool EnableStockCheck { get; set; }

        /// <summary>
        /// 是否启用库存预警（提示库存不足时，是否阻止开单结账）
        /// </summary>
        public bool IsBlockWhenLowStock { get; set; }

        /// <summary>
        /// 是否启用拆零
        /// </summary>
        public bool IsUnPackEnabled { get; set; }

        /// <summary>
        /// 库存计算、更新的制度类型
        /// </summary>
        public string StockFlowType { get; set; }
    }
}
