/*
 * Provides the default inventory strategy, which accepts every product. It records demand in the
 * shared InventoryDemandContext exactly as given, does nothing after a stock adjustment, and
 * reloads the product's stock from IProductServices on a shortfall. Subclasses override single
 * steps and inherit the rest.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// 普通商品策略
    /// </summary>
    internal class CommonProductStrategy : IProductInventoryStrategy
    {
        /// <summary>
        /// 判断是否处理当前商品
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <returns>true表示处理当前商品</returns>
        public virtual bool CanHandle(Product product)
        {
            // Accepts every product, including null, so the factory can always match this
            // strategy.
            return true;
        }

        /// <summary>
        /// 追加普通商品待检测数量
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <param name="baseQuantity">当前待检测数量（基本单位）</param>
        /// <param name="sourceProduct">触发追加数量的原始商品</param>
        /// <param name="context">待检测库存上下文</param>
        public virtual void AppendDemand(Product product, decimal baseQuantity, Product sourceProduct, InventoryDemandContext context)
        {
            // A null context skips the demand without notice. Failures inside AddDemand are logged
            // and swallowed, so the caller cannot tell whether the quantity was recorded.
            if (context == null)
            {
                return;
            }
            try
            {
                context.AddDemand(product, baseQuantity, sourceProduct);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("普通商品追加待检测数量失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// 普通商品无需额外库存后处理
        /// </summary>
        /// <param name="demandProduct">扣减过库存的明细商品</param>
        /// <param name="context">待检测库存上下文</param>
        public virtual void AfterStockAdjusted(Product demandProduct, InventoryDemandContext context)
        {
        }

        /// <summary>
        /// 普通商品库存不足时按重新查询到的库存兜底
        /// </summary>
        /// <param name="product">普通业务商品</param>
        /// <param name="checkQty">直接请求数量</param>
        /// <param name="rule">库存业务规则</param>
        public virtual void UpdateStockWhenLow(Product product, decimal checkQty, ProductStockScenarioRule rule)
        {
            if (product == null)
            {
                return;
            }
            // The stock is requeried only when checkQty exceeds the cached stock. An equal value
            // counts as sufficient.
            if (checkQty <= product.stock)
            {
                return;
            }

            try
            {
                var productRepository = InstanceFactory.Current.GetInstance<IProductServices>();
                if (productRepository == null)
                {
                    return;
                }
                // The stock value from the queried product is assigned to the caller's instance. A
                // missing service or a null result leaves the stock unchanged.
                var taskProduct = productRepository.QueryProductAndModifyStockByUid(product.uId);
                if (taskProduct != null)
                {
                    product.stock = taskProduct.stock;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged without rethrowing, so a failed refresh leaves product.stock
                // as it was.
                LoggerFactory.GetLogger().ErrorAsync("普通商品库存不足时更新库存失败：" + ex.ToString());
            }
        }
    }
}
