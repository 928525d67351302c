using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The quantity of a product held by the pending orders (the sum over pendingOrderItem).
    /// </summary>
    [Serializable]
    public class ProductStockOccupy
    {
        public long ProductUid { get; set; }

        public decimal StockOccupyQuantity { get; set; }
    }

    /// <summary>
    /// The held quantity and the part of it already served (dishes in status 4).
    /// </summary>
    [Serializable]
    public class ProductStockOccupyWithServeOfFoodQuantity : ProductStockOccupy
    {
        public decimal ServeOfFoodQuantity { get; set; }
    }
}
