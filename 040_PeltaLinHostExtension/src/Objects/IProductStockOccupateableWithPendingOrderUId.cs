/*
 * Variant of the stock-locking contract that names its pending order by uid only.
 */
namespace PeltaLin.HostExtension.Objects
{
    public interface IProductStockOccupateableWithPendingOrderUId : IProductStockOccupateable
    {
        long PendingOrderUid { get; set; }
    }
}
