/*
 * Base contract for requests that may lock product stock, flagged by IsUseInventoryLock.
 */
namespace PeltaLin.HostExtension.Objects
{
    public interface IProductStockOccupateable
    {
        bool IsUseInventoryLock { get; set; }
    }
}
