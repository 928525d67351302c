/*
 * Request payload that pairs an order number and a user with a sequence of stock-occupation detail
 * entries.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ProductStockOccupationRequestModel
    {
        public string OrderSn { get; set; }

        public int UserId { get; set; }

        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetailList { get; set; }
    }
}
