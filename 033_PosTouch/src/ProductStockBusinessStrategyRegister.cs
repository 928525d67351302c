/*
 * Maps each stock business type to one strategy. The static constructor registers the transfer
 * strategy, Register replaces any earlier strategy for the same type and ignores null, and
 * GetStrategy returns null for unregistered types.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Services;

namespace PosTouch
{
    internal static class ProductStockBusinessStrategyRegister
    {
        private static readonly Dictionary<ProductStockBusinessType, IProductStockBusinessStrategy> Strategies = new Dictionary<ProductStockBusinessType, IProductStockBusinessStrategy>();

        static ProductStockBusinessStrategyRegister()
        {
            Register(new TransferProductStockBusinessStrategy());
        }

        public static IProductStockBusinessStrategy GetStrategy(ProductStockBusinessType businessType)
        {
            // A missing type leaves strategy null, which ProductStockChecker.Check treats as
            // nothing to check.
            Strategies.TryGetValue(businessType, out var strategy);
            return strategy;
        }

        public static void Register(IProductStockBusinessStrategy strategy)
        {
            if (strategy == null)
            {
                return;
            }
            Strategies[strategy.BusinessType] = strategy;
        }
    }
}
