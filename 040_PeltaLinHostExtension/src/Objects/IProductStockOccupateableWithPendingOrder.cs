/*
 * Variant of the stock-locking contract that carries a whole domain pending order together with
 * its items, instead of a uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    public interface IProductStockOccupateableWithPendingOrder : IProductStockOccupateable
    {
        PeltaLin.Domain.Objects.PendingOrder Order { get; set; }

        IEnumerable<PeltaLin.Domain.Objects.PendingOrderItem> OrderItems { get; set; }
    }
}
