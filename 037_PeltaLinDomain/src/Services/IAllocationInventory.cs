using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 库存分配 ，保存时操作
    /// </summary>
    public interface IAllocationInventory
    {
        /// <summary>
        /// 进行操作
        /// </summary>
        /// <param name="oldCostOrder"></param>
        /// <param name="costOrder"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Do(IInventoryCostOrder oldCostOrder, IInventoryCostOrder costOrder, out string msg);
        /// <summary>
        /// 保存处理
        /// </summary>
        /// <param name="storeDeviceSyncService"></param>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SaveChanges(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);
    }
}
