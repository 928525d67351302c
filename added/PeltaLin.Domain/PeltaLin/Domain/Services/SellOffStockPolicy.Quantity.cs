using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public static partial class SellOffStockPolicy
    {
        /// <summary>
        /// The starting sell-off quantity of a product already sold off: its estimate stock (the
        /// quantity left to sell) under the new sell-off when it has one, else its stock.
        /// </summary>
        public static decimal? ResolveSellOffQuantity(Product product, bool isNewSellOff)
        {
            if (product == null)
            {
                return null;
            }
            if (isNewSellOff && product.IsSellOff && product.EstimateStock.HasValue)
            {
                return product.EstimateStock.Value;
            }
            return product.stock;
        }
    }
}
