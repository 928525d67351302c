/*
 * The single allocator InventoryService runs. Do validates an order before allocation. SaveChanges
 * stores and uploads the order's own occupation details through the occupation service. Unlock
 * builds release records from the cost items and uploads them without saving them locally. Both
 * SaveChanges and Unlock notify the store device sync service without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SaleInventoryLockManager : IAllocationInventory
    {
        /// <summary>
        /// 库存分配
        /// </summary>
        /// <param name="oldCostOrder">旧订单</param>
        /// <param name="costOrder">订单</param>
        /// <param name="msg">返回的消息</param>
        /// <returns></returns>
        public bool Do(IInventoryCostOrder oldCostOrder, IInventoryCostOrder costOrder, out string msg)
        {
            // Stays false until every check passes; oldCostOrder is never read.
            bool isSuccess = false;
            msg = string.Empty;

            if (costOrder == null)
            {
                msg = LocalizeExtensions.Localize("Key_Request_OrderType", "Full", defaultText: "单据类型错误！");
                return isSuccess;
            }
            IEnumerable<IInventoryCostItem> inventoryCosts = costOrder.GetInventoryCostItems();
            // A null or empty item list fails with a localized message. Count() enumerates the
            // items once.
            if (inventoryCosts == null || inventoryCosts.Count() == 0)
            {
                msg = LocalizeExtensions.Localize("Key_Request_InventoryCosts", "Full", defaultText: "商品列表不能为空！");
                return isSuccess;
            }
            string orderSN = costOrder.GetOrderSN();
            // An order number of "0" is treated the same as a missing one.
            if (string.IsNullOrEmpty(orderSN) || orderSN == "0")
            {
                msg = LocalizeExtensions.Localize("Key_Request_OrderSN", "Full", defaultText: "订单编号不能为空！");
                return isSuccess;
            }
            isSuccess = true;
            return isSuccess;
        }

        /// <summary>
        /// 保存库存分配结果
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool SaveChanges(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = string.Empty;
            // The records come from the order itself, not from the inventoryCosts argument.
            IEnumerable<ProductStockOccupationDetail> costs = order.GetStockOccupationDetails();
            IProductStockOccupationService service = ObjectsContainer.GetObject<IProductStockOccupationService>();
            // AddCosts stores locally and then uploads; either failure returns false with its
            // message.
            if (!service.AddCosts(costs, out msg))
            {
                return false;
            }
            // The send is started but not awaited and its result is not read, so true is returned
            // whatever the sync outcome.
            if (storeDeviceSyncService != null)
            {
                //库存数据同步
                Task<bool> task = storeDeviceSyncService.Send(StoreDeviceSyncType.CancelInventoryCost, costs, "");
            }
            return true;
        }

        /// <summary>
        /// 解除库存分配锁定
        /// </summary>
        /// <param name="storeDeviceSyncService">周边同步服务接口</param>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">库存合集</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool Unlock(IStoreDeviceSyncService storeDeviceSyncService, IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            // Both order and inventoryCosts must be non-null; they are used without checks.
            string orderSN = order.GetOrderSN();
            List<ProductStockOccupationDetail> costs = new List<ProductStockOccupationDetail>();
            foreach (IInventoryCostItem item in inventoryCosts)
            {
                // Each item becomes one record with a new UId, the current account's user id, the
                // current time and OperationType 1.
                costs.Add(new ProductStockOccupationDetail()
                {
                    StockChangeNum = item.GetSaleQuantity(),
                    ProductUid = item.GetProductUid(),
                    BatchNO = item.GetInventoryBatchNo(),
                    UId = UIdGenerator.CreateNew(),
                    UserId = Convert.ToInt32(SecurityContext.Account.UserId),
                    CreateDatetime = DateTime.Now,
                    OperationType = 1,
                    OrderSn = orderSN,
                    OrderType = order.GetOrderType()
                });
            }
            msg = string.Empty;
            IProductStockOccupationService service = ObjectsContainer.GetObject<IProductStockOccupationService>();
            // The records are only uploaded, not written locally first. A successful upload marks
            // them as state 1 in the repository.
            if (!service.UploadStockOccupation(costs, out msg))
            {
                // The localized text is appended to the server's message, so both reach the
                // caller.
                msg += LocalizeExtensions.Localize("Key_Save_ProductStockOccupation_Error", "Full", defaultText: "提交锁库记录失败，请重试！");
                return false;
            }
            // Uses the same CancelInventoryCost sync type as SaveChanges, again without awaiting
            // the task.
            if (storeDeviceSyncService != null)
            {
                //库存数据同步
                Task<bool> task = storeDeviceSyncService.Send(StoreDeviceSyncType.CancelInventoryCost, costs, "");
            }
            return true;
        }
    }
}
