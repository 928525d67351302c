/*
 * Checks whether stock on hand covers a set of items for a given business type. Check looks up the
 * registered business strategy, reads its scenario rule, and builds a shared
 * InventoryDemandContext in which per-product inventory strategies record demand. It then compares
 * each product's total demand with its stock and lists the shortfalls. Errors are logged and
 * caught, so Check returns a result object rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    internal static class ProductStockChecker
    {
        /// <summary>
        /// An empty result, with no error and no low-stock products, comes back when items is null,
        /// no strategy is registered for the type, or the rule is missing or has stock checking
        /// off.
        /// </summary>
        public static ProductStockCheckResult Check(ProductStockBusinessType businessType, IEnumerable<ProductStockCheckItem> items)
        {
            ProductStockCheckResult result = new ProductStockCheckResult();
            try
            {
                if (items == null)
                {
                    return result;
                }

                IProductStockBusinessStrategy strategy = ProductStockBusinessStrategyRegister.GetStrategy(businessType);
                if (strategy == null)
                {
                    return result;
                }

                ProductStockScenarioRule rule = strategy.BuildScenarioRule();
                if (rule == null || !rule.EnableStockCheck)
                {
                    return result;
                }

                // IsBlockWhenLowStock is copied before any demand is built, so it is set even when
                // a later step reports an error.
                result.IsBlockWhenLowStock = rule.IsBlockWhenLowStock;
                IEnumerable<IProductInventoryStrategy> extraStrategies = strategy.GetProductInventoryStrategies();
                InventoryDemandContext context = BuildDemandContext(items, result, extraStrategies);
                // A demand-building error stops the check before any stock comparison, leaving
                // LowStockProducts unset.
                if (context == null || !string.IsNullOrEmpty(result.ErrorMessage))
                {
                    return result;
                }

                ApplyInventoryCheck(context, rule, extraStrategies);
                result.LowStockProducts = context.LowStockProducts;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("执行库存检测失败：" + ex.ToString());
                // Unexpected exceptions are logged and turned into a localized message instead of
                // reaching the caller.
                result.ErrorMessage = "库存检测异常，请重试".Localize();
            }

            return result;
        }

        /// <summary>
        /// Fills the context item by item: each usable item is turned into a base-unit quantity and
        /// handed to every inventory strategy for its product, which records demand in the shared
        /// context. Items that are null or have a non-positive quantity, an unknown product, a
        /// non-positive base quantity or no strategies are skipped.
        /// </summary>
        private static InventoryDemandContext BuildDemandContext(IEnumerable<ProductStockCheckItem> items, ProductStockCheckResult result, IEnumerable<IProductInventoryStrategy> extraStrategies)
        {
            InventoryDemandContext context = new InventoryDemandContext();
            if (items == null || result == null)
            {
                return context;
            }

            try
            {
                foreach (ProductStockCheckItem item in items)
                {
                    if (item == null || item.Quantity <= 0)
                    {
                        continue;
                    }

                    // A product attached to the item wins; otherwise it is loaded by uid, and a
                    // uid with no product skips the item.
                    Product product = item.Product ?? ProductService.GetProductByUId(item.ProductUid);
                    if (product == null)
                    {
                        continue;
                    }

                    decimal baseQuantity = GetBaseQuantity(product, item);
                    if (baseQuantity <= 0)
                    {
                        continue;
                    }

                    var strategies = ProductInventoryStrategyFactory.GetStrategies(product, extraStrategies);
                    if (strategies == null || strategies.Count == 0)
                    {
                        continue;
                    }

                    // Only items flagged as display pass their product as the display product;
                    // others pass null.
                    Product displayProduct = item.IsDisplay ? product : null;
                    foreach (IProductInventoryStrategy strategy in strategies)
                    {
                        if (strategy == null)
                        {
                            continue;
                        }

                        strategy.AppendDemand(product, baseQuantity, displayProduct, context);
                    }

                    // The first strategy error ends the loop and is copied to the result, so later
                    // items are not processed.
                    if (!string.IsNullOrEmpty(context.ErrorMessage))
                    {
                        result.ErrorMessage = context.ErrorMessage;
                        return context;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("构建待检测数量失败：" + ex.ToString());
                // On an exception the context built so far is still returned, but the error
                // message makes Check stop before checking stock.
                result.ErrorMessage = "构建待检测数量异常".Localize();
            }

            return context;
        }

        /// <summary>
        /// Works per product on the summed demand. Each strategy's UpdateStockWhenLow runs first
        /// with the rule, and only then is demand compared with product.stock, so the comparison
        /// sees the stock as it stands after them. Entries whose product is absent from ProductMap,
        /// or whose demand is not positive, are skipped.
        /// </summary>
        private static void ApplyInventoryCheck(InventoryDemandContext context, ProductStockScenarioRule rule, IEnumerable<IProductInventoryStrategy> extraStrategies)
        {
            if (context == null || rule == null)
            {
                return;
            }

            try
            {
                if (context.DemandByProduct == null)
                {
                    return;
                }

                foreach (var kvp in context.DemandByProduct)
                {
                    if (context.ProductMap == null || !context.ProductMap.TryGetValue(kvp.Key, out Product product) || product == null)
                    {
                        continue;
                    }

                    decimal demand = kvp.Value;
                    if (demand <= 0)
                    {
                        continue;
                    }

                    var strategies = ProductInventoryStrategyFactory.GetStrategies(product, extraStrategies);
                    if (strategies != null && strategies.Count > 0)
                    {
                        foreach (IProductInventoryStrategy strategy in strategies)
                        {
                            if (strategy == null)
                            {
                                continue;
                            }

                            strategy.UpdateStockWhenLow(product, demand, rule);
                        }
                    }

                    // For example, a demand of 5 against stock 3 marks the product as low, while a
                    // demand equal to stock does not.
                    if (demand > product.stock)
                    {
                        context.AddLowStockProductsByDemand(product.uId);
                    }
                }

                ApplyAfterStockAdjusted(context, extraStrategies);
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so Check still returns whatever low-stock
                // products were recorded before the exception.
                LoggerFactory.GetLogger().ErrorAsync("执行库存检测失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// Converts the item's quantity to the product's base unit through
        /// ProductUnitManager.ProductUnitExchange, keyed by product uid and unit uid joined with a
        /// dash.
        /// </summary>
        private static decimal GetBaseQuantity(Product product, ProductStockCheckItem item)
        {
            if (product == null || item == null)
            {
                return 0;
            }

            decimal baseQuantity = item.Quantity;
            // With product 100, unit 7 and quantity 2, the key is "100-7"; if its factor is 12,
            // the base quantity becomes 24. A unit uid of 0 or below, or a key with no entry,
            // leaves the quantity unchanged.
            if (item.UnitUid > 0)
            {
                System.Text.StringBuilder keyBuilder = new System.Text.StringBuilder();
                keyBuilder.Append(product.uId.ToString());
                keyBuilder.Append("-");
                keyBuilder.Append(item.UnitUid.ToString());
                string key = keyBuilder.ToString();
                if (ProductUnitManager.ProductUnitExchange.ContainsKey(key))
                {
                    baseQuantity *= ProductUnitManager.ProductUnitExchange[key];
                }
            }

            return baseQuantity;
        }

        /// <summary>
        /// Gathers the products touched by the check, from ProductMap and from the source products
        /// recorded per demand, keeping the first product seen for each uid. It then runs each of
        /// their strategies' AfterStockAdjusted once per product.
        /// </summary>
        private static void ApplyAfterStockAdjusted(InventoryDemandContext context, IEnumerable<IProductInventoryStrategy> extraStrategies)
        {
            if (context == null)
            {
                return;
            }

            try
            {
                Dictionary<long, Product> affectedProducts = new Dictionary<long, Product>();
                if (context.ProductMap != null)
                {
                    foreach (Product product in context.ProductMap.Values)
                    {
                        if (product == null || affectedProducts.ContainsKey(product.uId))
                        {
                            continue;
                        }

                        affectedProducts[product.uId] = product;
                    }
                }

                if (context.SourceProductsByDemand != null)
                {
                    foreach (Dictionary<long, Product> sourceProducts in context.SourceProductsByDemand.Values)
                    {
                        if (sourceProducts == null)
                        {
                            continue;
                        }

                        foreach (Product product in sourceProducts.Values)
                        {
                            if (product == null || affectedProducts.ContainsKey(product.uId))
                            {
                                continue;
                            }

                            affectedProducts[product.uId] = product;
                        }
                    }
                }

                foreach (Product product in affectedProducts.Values)
                {
                    var strategies = ProductInventoryStrategyFactory.GetStrategies(product, extraStrategies);
                    if (strategies != null && strategies.Count > 0)
                    {
                        foreach (IProductInventoryStrategy strategy in strategies)
                        {
                            if (strategy == null)
                            {
                                continue;
                            }

                            strategy.AfterStockAdjusted(product, context);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("库存更新后处理失败：" + ex.ToString());
            }
        }
    }
}
