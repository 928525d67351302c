/*
 * Variant of the stock-locking contract covering several pending orders by uid, plus an
 * OperationType code kept as a raw short.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public interface IProductStockOccupateableWithPendingOrderUIds : IProductStockOccupateable
    {
        IEnumerable<long> PendingOrderUids { get; set; }
        short OperationType { get; set; }
    }
}
