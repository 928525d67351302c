/*
 * Extends `ProductUnit` with the owning product uid and the quantity used to convert this unit,
 * for use in product requests.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    internal class ProductUnit4Request : ProductUnit
    {
        public long ProductUId { get; set; }

        public decimal ExchangeQuantity { get; set; }
    }
}
