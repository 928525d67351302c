using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The stock of the asked products with what the order holds of it (the stock query's answer).
    /// </summary>
    public class ProductStockResponseModel
    {
        public IEnumerable<ProductStock> ProductStocks { get; set; }

        public IEnumerable<ProductStockOccupation> ProductStockList { get; set; }

        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetailList { get; set; }
    }
}
