using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Dynamic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Stock operations for an inventory cost order and its items. Each step returns false with a
    /// reason in msg; methods taking IStoreDeviceSyncService receive the sync channel from the
    /// caller so store devices can be notified of the change.
    /// </summary>
    public interface IInventoryService
    {
        /// <summary>
        /// 更新库存中
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <param name="storeDeviceSyncService"></param>
        /// <returns></returns>
        bool UpdateInventoryInline(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);
        /// <summary>
        /// 前置检查
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Precheck(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);

        /// <summary>
        /// 自动分配库存
        /// </summary>
        /// <param name="storeDeviceSyncService"></param>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AutoAllocationInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);

        /// <summary>
        /// 自动分配库存 ，只允许修改其中可修改的库位,上次分配时已修改的不提交
        /// </summary>
        /// <param name="storeDeviceSyncService"></param>
        /// <param name="oldOrder"></param>
        /// <param name="order"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AutoAllocationInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder oldOrder, IInventoryCostOrder order, out string msg);

        /// <summary>
        /// 校验条件
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Check(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);

        /// <summary>
        /// 锁定库位
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <param name="storeDeviceSyncService"></param>
        /// <returns></returns>
        bool LockInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);

        /// <summary>
        /// 释放库位
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <param name="storeDeviceSyncService"></param>
        /// <returns></returns>
        bool UnlockInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);

        /// <summary>
        /// 扣减库存
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <param name="storeDeviceSyncService"></param>
        /// <returns></returns>
        bool DeductionInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);


        //调出单下载数量
        bool UploadStockOccupation(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg);
    }
}
