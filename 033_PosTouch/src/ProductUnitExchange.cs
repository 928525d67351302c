/*
 * Serializable unit-conversion row: product, unit, exchange quantity and integer flags for base,
 * request and enabled states.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class ProductUnitExchange
    {
        public long Id { get; set; }

        public long ProductUId { get; set; }

        public long ProductUnitUId { get; set; }

        public decimal ExchangeQuantity { get; set; }

        public int IsBase { get; set; }

        public int IsRequest { get; set; }

        public int Enable { get; set; }
    }
}
