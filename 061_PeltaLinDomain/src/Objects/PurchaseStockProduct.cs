/*
 * Wraps a product for purchase stocking, with a new quantity that stays null until someone sets
 * it.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PurchaseStockProduct
    {
        public PurchaseStockProduct(Product product)
        {
            CurrentProduct = product;
        }

        public Product CurrentProduct { get; set; }
        public decimal? NewQuantity { get; set; }
    }
}
