/*
 * Decides whether new SellOff entries bypass normal stock handling. Both rules need a new SellOff
 * entry, a SellOff product and an EstimateStock value, which counts even when it is zero or
 * negative. Only the first rule also requires a case product.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Unified stock policy for SellOff (clearance) scenarios.
    /// Encapsulates the "new SellOff skips stock" rule shared across multiple entrance points.
    /// </summary>
    public static partial class SellOffStockPolicy
    {
        /// <summary>
        /// Determines whether a new SellOff-entry case product (isCaseProduct != 0) should bypass stock.
        /// Conditions: new SellOff entry + product is SellOff price mode + product has EstimateStock value (even if 0 or negative).
        /// </summary>
        public static bool ShouldUseEstimateStockForCaseProductStock(Product product, bool isNewSellOff)
        {
            // Example: a SellOff product with isCaseProduct 1 and EstimateStock -2 gives true;
            // with EstimateStock null it gives false.
            return isNewSellOff
                && product != null
                && product.isCaseProduct != 0
                && product.IsSellOff
                && product.EstimateStock.HasValue;
        }

        /// <summary>
        /// Determines whether to skip item-level strict stock validation.
        /// Condition: new SellOff entry + the product is a SellOff product + the product has an EstimateStock value.
        /// </summary>
        public static bool ShouldSkipCaseProductItemStockValidation(Product product, bool isNewSellOff)
        {
            // Unlike the rule above, isCaseProduct is not checked, so this is also true for
            // non-case SellOff products that have an EstimateStock.
            return isNewSellOff
                && product != null
                && product.IsSellOff
                && product.EstimateStock.HasValue;
        }
    }
}
