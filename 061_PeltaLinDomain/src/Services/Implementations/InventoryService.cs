/*
 * Drives the inventory steps for an order by running fixed static lists of conditions and
 * allocators in array order and stopping at the first one that fails, passing its message out.
 * Precheck runs two conditions. Check runs one full-check condition. Allocation and locking go
 * through SaleInventoryLockManager's Do and SaveChanges. Unlock and upload go straight to concrete
 * services. UpdateInventoryInline either notifies the store device sync service or, without one,
 * queries stock and cloud occupation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using ProductUidWithStock = PeltaLin.WinClient.Product.ProductUidWithStock;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 库存提交类
    /// </summary>
    public class InventoryService : IInventoryService
    {
        /// <summary>
        /// 分配库存项合集
        /// </summary>
        private static readonly IAllocationInventory[] allocations = new IAllocationInventory[] {
            new SaleInventoryLockManager()
        };

        /// <summary>
        /// 预检查库存项合集
        /// </summary>
        private static readonly IInventoryCondition[] precheckConditions = new IInventoryCondition[] {
            new SaleInventoryPrecheckCondition(),
            new SaleInventoryPrecheck()
        };

        /// <summary>
        /// 完整检查项
        /// </summary>
        private static readonly IInventoryCondition[] fullConditions = new IInventoryCondition[] {
            new SaleInventoryFullCheck()
        };

        /// <summary>
        /// 库存分配
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">库存分配项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool AutoAllocationInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            // Returns true with an empty message; neither the order nor the items are read.
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Overload that compares the old and new order. Each allocator's Do receives both, and
        /// SaleInventoryLockManager validates only the new one.
        /// </summary>
        public bool AutoAllocationInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder oldOrder, IInventoryCostOrder order, out string msg)
        {
            msg = string.Empty;
            foreach (var allocationInventory in allocations)
            {
                // The first allocator to fail ends the loop and its message is returned; a later
                // allocator's message overwrites an earlier successful one.
                if (!allocationInventory.Do(oldOrder, order, out msg)) return false;
            }
            return true;
        }


        /// <summary>
        /// 完整检查
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单库存项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool Check(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = string.Empty;
            // Runs the full-check array, not the precheck array, despite the loop variable's name.
            foreach (var precheck in fullConditions)
            {
                if (!precheck.Check(order, inventoryCosts, out msg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 库存扣除
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool DeductionInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            // Returns true with an empty message without touching stock.
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 库存锁定
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单信息</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool LockInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = string.Empty;
            foreach (var allocationInventory in allocations)
            {
                // SaveChanges in SaleInventoryLockManager takes its records from the order itself,
                // stores them locally and uploads them, so inventoryCosts is passed along but not
                // used for the records.
                if (!allocationInventory.SaveChanges(storeDeviceSyncService, order, inventoryCosts, out msg)) return false;
            }
            return true;
        }

        /// <summary>
        /// 同步库存占用数据到云端
        /// </summary>
        /// <param name="stockOccupationDetails"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool UploadStockOccupation(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg)
        {
            msg = string.Empty;
            // Null or empty input succeeds without creating a service. Count() enumerates the
            // sequence once here and again inside AddCosts.
            if (stockOccupationDetails == null || stockOccupationDetails.Count() == 0) return true;
            ProductStockOccupationService service = new ProductStockOccupationService();
            // AddCosts writes the records locally first and uploads only if that write succeeds.
            return service.AddCosts(stockOccupationDetails, out msg);
        }

        /// <summary>
        /// 预检查
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool Precheck(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = string.Empty;
            // The two preconditions run in array order: SaleInventoryPrecheckCondition, then
            // SaleInventoryPrecheck.
            foreach (var precheck in precheckConditions)
            {
                if (!precheck.Check(order, inventoryCosts, out msg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 订单库存解锁
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单对应的库存项合集</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool UnlockInventory(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            // Uses a fresh manager rather than the static allocator array, so Unlock is not part
            // of the allocators' loop.
            SaleInventoryLockManager manager = new SaleInventoryLockManager();
            return manager.Unlock(storeDeviceSyncService, order, inventoryCosts, out msg);
        }

        /// <summary>
        /// 实时更新库存
        /// </summary>
        /// <param name="storeDeviceSyncService"></param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单对应的库存项合集</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool UpdateInventoryInline(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            // Both inventoryCosts and order must be non-null here; they are dereferenced before
            // any check.
            List<long> productUids = inventoryCosts.Select(o => o.GetProductUid()).ToList();
            string orderSN = order.GetOrderSN();
            msg = string.Empty;
            // The sync branch needs both a service and at least one product uid. An empty uid list
            // goes to the local branch even when a sync service is present.
            if (storeDeviceSyncService != null && productUids != null && productUids.Any())
            {
                Task<bool> task = storeDeviceSyncService.Send(StoreDeviceSyncType.ProductStockChange, productUids, orderSN);
                // Blocks until the send finishes, but its bool result is not read, so this path
                // returns true whatever the send reports.
                task.Wait();
            }
            else
            {
                IProductServices productService = ObjectsContainer.GetObject<IProductServices>();
                List<ProductUidWithStock> productUidWithStocks = productService.QueryStockByProductUids(productUids);
                //查询占用并更新productStock
                IEnumerable<ProductStockOccupationDetail> stockOccupationDetailList;
                IProductStockOccupationService stockOccupationService = ObjectsContainer.GetObject<IProductStockOccupationService>();
                // In ProductStockOccupationService, this overload returns true when inventory
                // locking is off and false for an empty uid list. An empty cost list with no sync
                // service therefore fails here once locking is on.
                if (!stockOccupationService.QueryStockOccupation(orderSN, productUids, out stockOccupationDetailList, out msg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
