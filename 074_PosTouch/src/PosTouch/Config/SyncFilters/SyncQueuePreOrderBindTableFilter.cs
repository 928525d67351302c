/*
 * Applies pending SyncQueuePreOrderBindTable items by copying the customer address and the table
 * and area names onto the local socket order and saving it. The order is then run through the
 * window's receive, dispatching-check and cashier steps again. Finally three KDS print jobs are
 * queued in a fixed order: new order, fetch-meals number, then label.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.Config.SyncFilters
{
    public class SyncQueuePreOrderBindTableFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new[] { typeof(SyncQueuePreOrderBindTable).Name }; }
        }

        public SyncState FilterInState
        {
            get { return SyncState.PENDING; }
        }

        /// <summary>
        /// Returns false only for a null item; a null entity or an order number with no local
        /// socket order still returns true, so the item counts as handled.
        /// </summary>
        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null) return false;
            var entity = data.ToSyncEntity<SyncQueuePreOrderBindTable>();
            if (entity != null)
            {
                var productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>();
                var socketOrderRepository = ObjectsContainer.GetObject<ISocketOrderRepository>();
                var socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(entity.orderNo);
                if (socketOrder == null) return true;
                socketOrder.CustomerAddress = entity.customerAddress;
                socketOrder.RestaurantTableName = entity.restaurantTableName;
                socketOrder.RestaurantAreaName = entity.restaurantAreaName;
                // Saving comes first, so the stored order already carries the new table and
                // address when the window steps and print jobs below run.
                socketOrderRepository.InsertOrUpdateSocketOrder(socketOrder);
                //未接单的状态
                if (socketOrder.State == SocketOrderState.RECEIVE)
                    SocketManager.WinProductOrder.ExecWork(socketOrder, "receive", false);
                // 重新执行调度检查
                SocketManager.WinProductOrder.ExecWork(socketOrder, "dispatchingCheck", false);
                // 重新执行出单
                SocketManager.WinProductOrder.ExecWork(socketOrder, "cashier", false);
                //下厨房联打印任务
                SocketManager.DoKDSPrinter(socketOrder , null,KitchenOrderState.NEW_ORDER);
                //下取餐号打印任务,取餐号需要在新订单状态打印完后执行，确保厨房联收到取餐号
                SocketManager.DoKDSPrinter(socketOrder, null, KitchenOrderState.FETCH_MEALS_NUMBER);
                //下标签打印任务
                SocketManager.DoKDSPrinter(socketOrder, null, KitchenOrderState.LABEL);
            }
            return true;
        }
    }
}
