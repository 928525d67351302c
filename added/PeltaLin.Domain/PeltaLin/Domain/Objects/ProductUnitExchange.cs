using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Unit conversion row of a product (table productUnitExchange), as 033's PosTouch.ProductUnitExchange;
    /// ProductUnitRepository.GetProductUnitExchanges also reads the joined unit name.
    /// </summary>
    [Serializable]
    public partial class ProductUnitExchange
    {
        public long Id { get; set; }

        public long ProductUId { get; set; }

        public long ProductUnitUId { get; set; }

        public decimal ExchangeQuantity { get; set; }

        public int IsBase { get; set; }

        public int IsRequest { get; set; }

        public int Enable { get; set; }

        public string ProductUnitName { get; set; }
    }
}
