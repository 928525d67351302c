/*
 * Two serializable data carriers for a stock request: a user, an order number and per-product
 * quantities, plus domain occupation records. Neither holds logic, so callers fill and read the
 * properties directly.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    public class ProductStockRequestModel
    {
        public Int32 UserId { get; set; }
        public String OrderSn { get; set; }
        public List<Int64> ProductUids { get; set; }
        public List<ProductStocks> ProductStocks { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.ProductStockOccupation> ProductStockList { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.ProductStockOccupationDetail> ProductStockOccupationDetailList { get; set; }
    }

    [Serializable]
    public class ProductStocks
    {
        public Int64 productUid { get; set; }
        /// <summary>
        /// Decimal holds fractional stock amounts without binary floating-point rounding.
        /// </summary>
        public decimal stock { get; set; }
    }
}
