using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>Product prices the receipts print beside the sold price.</summary>
    internal static class ProductExtensions
    {
        /// <summary>The product's original (list) price a wholesale line is printed against: its sell price.</summary>
        internal static decimal? getOriginalPriceInWholeSale(this Product product)
        {
            return product?.sellPrice;
        }
    }
}
