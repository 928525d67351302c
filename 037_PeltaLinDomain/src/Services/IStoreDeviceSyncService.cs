using System.Threading.Tasks;

namespace PeltaLin.Domain.Services
{

    /// <summary>
    /// Pushes a typed sync message to store devices. Send is asynchronous and its Task result
    /// reports success; orderSn defaults to an empty string when the message is not tied to an
    /// order.
    /// </summary>
    public interface IStoreDeviceSyncService
    {
        /// <summary>
        /// 通知版本省略
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="orderSn"></param>
        /// <returns></returns>
        Task<bool> Send(StoreDeviceSyncType type, object data, string orderSn = "");
    }

    public enum StoreDeviceSyncType
    {
        /// <summary>
        /// Message carrying stock occupation data only.
        /// </summary>
        ProductStockOccupation,
        /// <summary>
        /// Message that replaces both product stock and stock occupation data together, so
        /// receivers should treat the two as one set.
        /// </summary>
        ProductStockAndProductStockOccupationReplace,
        /// <summary>
        /// Message that the stock of the listed products changed (InventoryService.UpdateInventoryInline).
        /// </summary>
        ProductStockChange,
        /// <summary>
        /// Message that the inventory cost lock of an order is cancelled (SaleInventoryLockManager).
        /// </summary>
        CancelInventoryCost,
    }

}
