/*
 * Selects the inventory strategies for a product. Caller-supplied extras are checked before the
 * built-in virtual, case-item and common strategies, and the common strategy is dropped whenever a
 * more specific one matched.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PosTouch
{
    /// <summary>
    /// 商品库存策略工厂
    /// </summary>
    internal static class ProductInventoryStrategyFactory
    {
        /// <summary>
        /// This single shared instance is how the fallback is identified, by reference equality, so
        /// DefaultStrategies must hold this same object.
        /// </summary>
        private static readonly IProductInventoryStrategy CommonStrategy = new CommonProductStrategy();
        private static readonly List<IProductInventoryStrategy> DefaultStrategies = new List<IProductInventoryStrategy>
        {
            new VirtualProductStrategy(),
            new CaseItemProductStrategy(),
            CommonStrategy
        };

        /// <summary>
        /// 获取匹配商品的库存策略集合
        /// </summary>
        /// <param name="product">当前业务商品</param>
        /// <param name="extraStrategies">业务补充策略集合</param>
        /// <returns>匹配的库存策略集合</returns>
        public static List<IProductInventoryStrategy> GetStrategies(Product product, IEnumerable<IProductInventoryStrategy> extraStrategies)
        {
            var strategies = new List<IProductInventoryStrategy>();
            if (product == null)
            {
                return strategies;
            }

            if (extraStrategies != null)
            {
                foreach (var strategy in extraStrategies)
                {
                    if (strategy != null && strategy.CanHandle(product))
                    {
                        strategies.Add(strategy);
                    }
                }
            }

            foreach (var strategy in DefaultStrategies)
            {
                if (strategy != null && strategy.CanHandle(product))
                {
                    strategies.Add(strategy);
                }
            }

            // A case-item product collects [CaseItem, Common] and keeps only [CaseItem] after
            // filtering, while a plain product keeps just [Common]. Distinct removes repeated
            // instances and keeps the order in which they were first seen.
            var exceptCommonStrategy = strategies.Any(T => T != null && T != CommonStrategy);

            if (strategies.Count == 0)
            {

                strategies.Add(CommonStrategy);
            }
            else if (exceptCommonStrategy)
            {
                strategies = strategies.Where(T => T != CommonStrategy).Distinct().ToList();
            }       
            else
            {
                strategies = strategies.Distinct().ToList();
            }

            return strategies;
        }
    }
}
