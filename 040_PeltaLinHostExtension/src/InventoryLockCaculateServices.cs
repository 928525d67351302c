/*
 * Turns orders into stock occupation detail records. Each record names a product and batch, a
 * quantity, and an operation type: 0 for new or increased quantity, 1 for reduced or released
 * quantity. The public overloads do nothing when inventory locking is off. Otherwise they load or
 * wrap the orders and pass them to GetStockOccupationDetails. That method either lists every item
 * of an order with a given operation type, or, when an older version of the order is supplied,
 * records only the differences per product and batch.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PeltaLin.HostExtension
{
    public class InventoryLockCaculateServices
    {
        /// <summary>
        /// Calls the single-order overload for each entry, always with operation type 0, and
        /// appends only non-null, non-empty results. On return, details is an empty list when no
        /// entry produced anything.
        /// </summary>
        public void SetProductStockOccupationDetails(int userId, IEnumerable<IProductStockOccupateableWithPendingOrder> occupates, out List<ProductStockOccupationDetail> details)
        {
            details = new List<ProductStockOccupationDetail>();
            foreach (var item in occupates)
            {
                IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails;
                SetProductStockOccupationDetails(userId, item, out productStockOccupationDetails, 0);
                if (productStockOccupationDetails != null && productStockOccupationDetails.Any())
                {
                    details.AddRange(productStockOccupationDetails);
                }
            }
        }

        /// <summary>
        /// Builds details for one order held in memory. The out value stays null when the object is
        /// null, locking is off, or the order has no items. Otherwise the stored copy of the order,
        /// fetched by its Uid, serves as the old version, so only changes are recorded. With
        /// operationType 1 the stored copy is ignored and every item is emitted as a release.
        /// </summary>
        public void SetProductStockOccupationDetails(int userId, IProductStockOccupateableWithPendingOrder productStockOccupateable, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails, short operationType = 0)
        {
            productStockOccupationDetails = null;

            if (productStockOccupateable == null) return;
            if (!productStockOccupateable.IsUseInventoryLock) return;

            PendingOrder oldOrder = productStockOccupateable.Order;
            var orderItems = productStockOccupateable.OrderItems;
            if (oldOrder == null || orderItems == null || orderItems.Count() == 0)
            {
            }
            else
            {
                PendingOrderExtend costOrder = new PendingOrderExtend()
                {
                    Order = oldOrder,
                    Items = orderItems
                };
                var pendingOrderService = new PendingOrderService();
                // When nothing is stored under this Uid the result is null, and every current item
                // is emitted with operationType as a new occupation.
                var storeOrder = pendingOrderService.GetOrderByPendingOrderUid(userId, oldOrder.Uid);

                string msg;
                productStockOccupationDetails = GetStockOccupationDetails(userId, operationType == 1 ? null : storeOrder, costOrder, operationType, out msg);
            }
        }

        /// <summary>
        /// Builds details for stored orders loaded by their Uids. Each order is passed with no old
        /// version, so every item is emitted with the given operationType. The out list is assigned
        /// before the loop, so the caller receives the accumulating list. The out value stays null
        /// only when locking is off or no Uids are given.
        /// </summary>
        public void SetProductStockOccupationDetails(int userId, bool isUseInventoryLock, IEnumerable<long> pendingOrderUids, short operationType, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails)
        {
            productStockOccupationDetails = null;

            if (!isUseInventoryLock)
            {
                return;
            }
            if (pendingOrderUids == null || pendingOrderUids.Count() == 0)
            {
                return;
            }

            var pendingOrderService = new PendingOrderService();

            var costOrders = pendingOrderService.GetOrders(userId, pendingOrderUids);

            string msg;
            List<ProductStockOccupationDetail> details = new List<ProductStockOccupationDetail>();
            productStockOccupationDetails = details;
            foreach (var costOrder in costOrders)
            {
                details.AddRange(GetStockOccupationDetails(userId, null, costOrder, operationType, out msg));
            }
        }

        /// <summary>
        /// Reads the object's properties directly before forwarding them, so
        /// productStockOccupateable must not be null here.
        /// </summary>
        public void SetProductStockOccupationDetails(int userId, IProductStockOccupateableWithPendingOrderUIds productStockOccupateable, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails)
        {
            SetProductStockOccupationDetails(userId, productStockOccupateable.IsUseInventoryLock, productStockOccupateable.PendingOrderUids, productStockOccupateable.OperationType, out productStockOccupationDetails);
        }


        public void SetProductStockReleaseDetails(int userId, IEnumerable<IProductStockOccupateableWithPendingOrderUId> occupates, out List<ProductStockOccupationDetail> details)
        {
            details = new List<ProductStockOccupationDetail>();
            foreach (var item in occupates)
            {
                IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails;
                SetProductStockReleaseDetails(userId, item, out productStockOccupationDetails);
                if (productStockOccupationDetails != null && productStockOccupationDetails.Any())
                {
                    details.AddRange(productStockOccupationDetails);
                }

            }
        }

        /// <summary>
        /// Loads the stored order by its Uid and emits every item with operation type 1, releasing
        /// its full quantities. A non-positive Uid, a missing order or locking turned off leave the
        /// out value null.
        /// </summary>
        public void SetProductStockReleaseDetails(int userId, IProductStockOccupateableWithPendingOrderUId productStockOccupateable, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails)
        {
            productStockOccupationDetails = null;

            if (productStockOccupateable == null) return;
            if (!productStockOccupateable.IsUseInventoryLock) return;

            var pendingOrderUid = productStockOccupateable.PendingOrderUid;
            if (pendingOrderUid <= 0) return;

            var pendingOrderService = new PendingOrderService();
            var order = pendingOrderService.GetOrderByPendingOrderUid(userId, pendingOrderUid);
            if (order == null) return;

            string msg;
            productStockOccupationDetails = GetStockOccupationDetails(userId, null, order, 1, out msg);

        }
        /// <summary>
        /// 获取商品占用明细
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="oldCostOrder"></param>
        /// <param name="costOrder"></param>
        /// <param name="operationType"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private IEnumerable<ProductStockOccupationDetail> GetStockOccupationDetails(int userId, IInventoryCostOrder oldCostOrder, IInventoryCostOrder costOrder, short operationType, out string msg)
        {
            // Invalid input is logged and yields an empty list rather than null: a null order, no
            // items, or an empty or "0" order number. Callers can therefore AddRange the result
            // directly.
            var details = new List<ProductStockOccupationDetail>();
            msg = string.Empty;

            if(costOrder == null)
            {
                LoggerFactory.GetLogger().Error("计算库存占用明细出错：单据为空！");
                return details;
            }

            var costItems = costOrder.GetInventoryCostItems();
            if(costItems == null || costItems.Count() == 0)
            {
                LoggerFactory.GetLogger().Error("计算库存占用明细出错：单据商品为空！");
                return details;
            }

            var orderSN = costOrder.GetOrderSN();
            if(string.IsNullOrEmpty(orderSN) || orderSN == "0")
            {
                LoggerFactory.GetLogger().Error("计算库存占用明细出错：单据号异常！");
                return details;
            }
            // Items with either of these two product Uids are left out of every calculation. If
            // nothing remains, the result is empty. The same two values are skipped again when
            // scanning the old items below.
            costItems = costItems.Where(T=>T.GetProductUid() != 999912388869479999 && T.GetProductUid() != 88881238886947888);
            if(costItems.Count() == 0)
                return details;
            try
            {
                var oldItems = oldCostOrder?.GetInventoryCostItems();
                if (oldItems != null && oldItems.Count() > 0)
                {
                    // Current lines are merged per product and batch. Example: current lines of 2
                    // and 3 give 5. If the old lines for that key total 3, the difference of 2
                    // gives a detail of 2 with type 0. An old total of 8 gives -3, a detail of 3
                    // with type 1. An old total of 5 gives no detail. A key absent from the old
                    // version is added with its full quantity and type 0.
                    foreach (var group in costItems.GroupBy(T => new { ProductUid = T.GetProductUid(), BatchNo = T.GetInventoryBatchNo() }))
                    {
                        var item = group.First();
                        var saleQty = group.Sum(T => T.GetSaleQuantity());
                        var oldGroup = oldItems.Where(T => T.GetProductUid() == item.GetProductUid() && T.GetInventoryBatchNo() == item.GetInventoryBatchNo());
                        var oldItem = oldGroup.FirstOrDefault();

                        // OperationType starts at 0 in this branch whatever operationType was
                        // passed; only a reduced quantity changes it to 1.
                        ProductStockOccupationDetail productStockOccupationDetail = new ProductStockOccupationDetail()
                        {
                            StockChangeNum = saleQty,
                            ProductUid = item.GetProductUid(),
                            BatchNO = item.GetInventoryBatchNo(),
                            UId = UIdGenerator.CreateNew(),
                            UserId = userId,
                            CreateDatetime = DateTime.Now,
                            OperationType = 0,
                            OrderSn = orderSN,
                            OrderType = costOrder.GetOrderType()
                        };
                        if (oldItem != null)//原单修改
                        {
                            var oldQty = saleQty - oldGroup.Sum(T => T.GetSaleQuantity());
                            if (oldQty != 0)
                            {
                                productStockOccupationDetail.StockChangeNum = Math.Abs(oldQty);
                                productStockOccupationDetail.OperationType = (short)(oldQty > 0 ? 0 : 1);//大于0说明追加
                                details.Add(productStockOccupationDetail);
                            }
                        }
                        else
                            details.Add(productStockOccupationDetail);
                    }

                    // Old lines whose product and batch no longer appear in the current order are
                    // released in full with type 1. Each old line is checked on its own, so
                    // several old lines of one removed key each produce a detail.
                    foreach (var oldItem in oldItems)
                    {
                        if (oldItem.GetProductUid() == 999912388869479999 || oldItem.GetProductUid() == 88881238886947888)
                            continue;
                        var costItem = costItems.FirstOrDefault(T => T.GetProductUid() == oldItem.GetProductUid() && T.GetInventoryBatchNo() == oldItem.GetInventoryBatchNo());

                        if (costItem != null)
                            continue;
                        details.Add(new ProductStockOccupationDetail()
                        {
                            StockChangeNum = oldItem.GetSaleQuantity(),
                            ProductUid = oldItem.GetProductUid(),
                            BatchNO = oldItem.GetInventoryBatchNo(),
                            UId = UIdGenerator.CreateNew(),
                            UserId = userId,
                            CreateDatetime = DateTime.Now,
                            OperationType = 1,
                            OrderSn = orderSN,
                            OrderType = costOrder.GetOrderType()
                        });
                    }

                }
                else
                {
                    // With no old version there is one detail per line, not merged by product and
                    // batch, each carrying the caller's operationType.
                    foreach (var item in costItems)
                    {
                        ProductStockOccupationDetail productStockOccupationDetail = new ProductStockOccupationDetail()
                        {
                            StockChangeNum = item.GetSaleQuantity(),
                            ProductUid = item.GetProductUid(),
                            BatchNO = item.GetInventoryBatchNo(),
                            UId = UIdGenerator.CreateNew(),
                            UserId = userId,
                            CreateDatetime = DateTime.Now,
                            OperationType = operationType,
                            OrderSn = orderSN,
                            OrderType = costOrder.GetOrderType()
                        };
                        details.Add(productStockOccupationDetail);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged, and the details gathered before it are still returned.
                LoggerFactory.GetLogger().Error("计算库存占用明细出错！", e);
            }

            return details;
        }
    }
}
