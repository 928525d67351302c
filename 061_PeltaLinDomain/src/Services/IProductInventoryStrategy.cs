using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 商品库存业务子策略接口
    /// </summary>
    public interface IProductInventoryStrategy
    {
        /// <summary>
        /// 是否支持处理指定商品
        /// </summary>
        /// <param name="product">商品对象</param>
        /// <returns>(true:支持处理, false:不支持处理)</returns>
        bool CanHandle(Product product);

        /// <summary>
        /// 追加库存需求
        /// </summary>
        /// <param name="product">目标商品</param>
        /// <param name="baseQuantity">基础数量</param>
        /// <param name="sourceProduct">来源商品</param>
        /// <param name="context">库存需求计算上下文</param>
        void AppendDemand(Product product, decimal baseQuantity, Product sourceProduct, InventoryDemandContext context);

        /// <summary>
        /// 库存不足时调用
        /// </summary>
        /// <param name="product">缺货商品</param>
        /// <param name="checkQty">检查数量</param>
        /// <param name="rule">库存场景规则</param>
        void UpdateStockWhenLow(Product product, decimal checkQty, ProductStockScenarioRule rule);

        /// <summary>
        /// 调整库存后处理
        /// </summary>
        /// <param name="demandProduct">需求商品</param>
        /// <param name="context">库存需求计算上下文</param>
        void AfterStockAdjusted(Product demandProduct, InventoryDemandContext context);
    }
}
