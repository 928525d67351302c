/*
 * Bundles what an order request carries: a pending order with its items and payments, a flag for
 * the inventory lock, and any stock occupation details.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class BaseRequestModel
    {
        public PendingOrder Order { get; set; }

        public IEnumerable<PendingOrderItem> OrderItems { get; set; }

        public IEnumerable<PendingOrderPayment> Payments { get; set; }

        public bool IsUseInventoryLock { get; set; }
        
        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; }
    }

}
