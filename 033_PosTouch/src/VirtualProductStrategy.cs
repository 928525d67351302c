/*
 * Handles assembled products whose stock is derived from a component product configured in
 * CaseProductItemForRetailManagerEx.DictCaseProduct. Demand is redirected to the component, scaled
 * by the per-unit quantity. After adjustment, the assembled product's stock is recomputed from the
 * component's stock, and the low-stock refresh is disabled.
 */
using System;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// 虚拟商品订单策略
    /// </summary>
    internal class VirtualProductStrategy : CommonProductStrategy
    {
        /// <summary>
        /// 判断是否处理虚拟商品
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <returns>true表示处理虚拟商品</returns>
        public override bool CanHandle(Product product)
        {
            // Requires attribute9 to equal "5" and an entry in DictCaseProduct. A product that
            // meets only one of these falls through to other strategies.
            return product != null &&
                   product.attribute9 == "5" &&
                   CaseProductItemForRetailManagerEx.DictCaseProduct.ContainsKey(product.uId);
        }

        /// <summary>
        /// 追加虚拟商品待检测数量
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <param name="baseQuantity">当前待检测数量（基本单位）</param>
        /// <param name="sourceProduct">触发追加数量的原始商品</param>
        /// <param name="context">待检测库存上下文</param>
        public override void AppendDemand(Product product, decimal baseQuantity, Product sourceProduct, InventoryDemandContext context)
        {
            if (product == null || context == null)
            {
                return;
            }

            try
            {
                CaseProductItemForRetail caseProduct;
                // A missing mapping or component sets context.ErrorMessage instead of throwing,
                // leaving the caller to act on it.
                if (!CaseProductItemForRetailManagerEx.DictCaseProduct.TryGetValue(product.uId, out caseProduct))
                {
                    context.ErrorMessage = "组装拆分商品设置异常".Localize();
                    return;
                }
                var caseItemProduct = ProductService.GetProductByUId(caseProduct.caseItemProductUid);
                if (caseItemProduct == null)
                {
                    context.ErrorMessage = "组装拆分商品设置异常".Localize();
                    return;
                }
                // Demand is converted to component units. Selling 2 of a product with
                // caseItemProductQuantity 6 adds 12 of the component, and sourceProduct is kept as
                // the original item.
                context.AddDemand(caseItemProduct, baseQuantity * caseProduct.caseItemProductQuantity, sourceProduct);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("虚拟组合商品追加待检测数量失败：" + ex.ToString());
                context.ErrorMessage = "追加待检测数量异常".Localize();
            }
        }

        /// <summary>
        /// 虚拟商品库存更新后的虚拟库存换算
        /// </summary>
        /// <param name="demandProduct">扣减过真实商品库存的明细商品</param>
        /// <param name="context">待检测库存上下文</param>
        public override void AfterStockAdjusted(Product demandProduct, InventoryDemandContext context)
        {
            if (demandProduct == null || context == null)
            {
                return;
            }

            try
            {
                CaseProductItemForRetail caseProduct;
                if (!CaseProductItemForRetailManagerEx.DictCaseProduct.TryGetValue(demandProduct.uId, out caseProduct))
                {
                    return;
                }

                var baseRate = caseProduct.caseItemProductQuantity;
                // A zero or negative rate returns early, before the division below, so the stock
                // stays unchanged.
                if (baseRate <= 0m)
                {
                    return;
                }

                Product caseItemProduct;
                // Prefers the component instance held in context.ProductMap and loads it from
                // ProductService only when it is absent or null.
                if (context.ProductMap == null || !context.ProductMap.TryGetValue(caseProduct.caseItemProductUid, out caseItemProduct) || caseItemProduct == null)
                {
                    caseItemProduct = ProductService.GetProductByUId(caseProduct.caseItemProductUid);
                }
                if (caseItemProduct == null)
                {
                    return;
                }

                // The division is not rounded, so 25 components at rate 6 give 4.1666… assembled
                // units.
                var virtualStock = caseItemProduct.stock / baseRate;
                demandProduct.stock = virtualStock;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("虚拟组合商品库存更新后处理失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// 虚拟商品库存不足时不做处理
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <param name="checkQty">直接请求数量</param>
        /// <param name="rule">库存业务规则</param>
        public override void UpdateStockWhenLow(Product product, decimal checkQty, ProductStockScenarioRule rule)
        {
        }
    }
}
