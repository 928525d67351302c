/*
 * Handles stock for products listed as keys in
 * CaseProductItemForRetailManagerEx.DictCaseProductItem. It reuses the base demand and
 * post-adjustment behavior and overrides only the low-stock step, which unpacks assembled products
 * to cover a shortfall.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// 拆包组合商品策略
    /// </summary>
    internal class CaseItemProductStrategy : CommonProductStrategy
    {
        /// <summary>
        /// 判断是否处理拆包组合商品
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <returns>true表示处理拆包组合商品</returns>
        public override bool CanHandle(Product product)
        {
            // Matches when the product's uId is a key of the case-item dictionary. A null product
            // never matches.
            return product != null &&
                   CaseProductItemForRetailManagerEx.DictCaseProductItem.ContainsKey(product.uId);
        }

        /// <summary>
        /// 拆包商品库存不足时按所属组装商品拆包补足库存
        /// </summary>
        /// <param name="product">拆包组合商品</param>
        /// <param name="checkQty">直接拆包数量</param>
        /// <param name="rule">库存业务规则</param>
        public override void UpdateStockWhenLow(Product product, decimal checkQty, ProductStockScenarioRule rule)
        {
            if (product == null || rule == null)
            {
                return;
            }
            if (!rule.IsUnPackEnabled)
            {
                return;
            }
            // Unpacking runs only when demand exceeds the current stock. For example, stock 3 with
            // checkQty 5 proceeds, while checkQty 3 returns.
            if (checkQty <= product.stock)
            {
                return;
            }

            try
            {
                ProductStock taskStock;
                // When the rule has no StockFlowType, the literal "UnKnow" is passed as the flow
                // type. The refreshed stock comes back through taskStock and overwrites
                // product.stock when present. Exceptions are logged and swallowed, so the product
                // keeps its previous stock.
                ProductManagerCommon.CaseProductUnPackByNeedStock(product, checkQty, out taskStock, rule.StockFlowType ?? "UnKnow");
                if (taskStock != null)
                {
                    product.stock = taskStock.stock;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("拆包商品库存不足时更新库存失败：" + ex.ToString());
            }
        }
    }
}
