using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 商品库存业务策略接口（调度器与各业务策略实现一致）
    /// </summary>
    public interface IProductStockBusinessStrategy
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        ProductStockBusinessType BusinessType { get; }

        /// <summary>
        /// 构建库存场景规则
        /// </summary>
        ProductStockScenarioRule BuildScenarioRule();

        /// <summary>
        /// 获取该策略支持的商品
        /// </summary>
        IEnumerable<IProductInventoryStrategy> GetProductInventoryStrategies();
    }
}
