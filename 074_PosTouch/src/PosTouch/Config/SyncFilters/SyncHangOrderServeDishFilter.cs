/*
 * Handles incoming SyncHangOrderServeDish sync records during the MergeToPosClientStart stage and
 * turns each one into a dish status change on a local pending order. Filter acts only on a device
 * set up as the self-service order receiver, copies the sync entity into a HangOrderServeDish with
 * zero, empty or false defaults, and passes it on. SelfServiceOrderProductDishesStatus loads the
 * pending order, its table status, the customer and an area/table label, then picks the matching
 * order item. It hands that item to DishesStatusNormal when isLater is false or to
 * DelayedProduction when it is true. Both send request 2003 and, on success, start kitchen
 * printing and display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core.Json;
using PosTouch.ViewModels.ChineseFoodPage;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.Config.SyncFilters
{
    class SyncHangOrderServeDishFilter : ISyncFilter
    {
        /// <summary>
        /// Resolved once when the filter is constructed; both status methods read their
        /// kitchen-print settings through it.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        #region ISyncFilter 成员

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                // Matched by literal text rather than by the sync entity type's Name, which the
                // other filters use.
                return new[]
                           {
                               "SyncHangOrderServeDish"
                           };
            }
        }

        public SyncState FilterInState
        {
            get
            {
                return SyncState.MergeToPosClientStart;
            }
        }

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            // A null item is dropped with false, the same value returned after a normal pass.
            if (data == null) return false;
            LoggerFactory.GetLogger().Debug("SyncHangOrderServeDish接收到数据: " + data);
            //添加判断：只有当前设备是接单机才执行加载；
            if (!SelfServiceOrderReceiverSettingHelper.IsCurrentDeviceSelfServiceOrderReceiver())
            {
                // Any device that is not the self-service order receiver returns true here without
                // converting or applying anything.
                return true;
            }
            // The conversion may yield null, in which case nothing is applied and false is still
            // returned.
            var syncEntity = cn.dalrerio.peltalin.sync.SyncEntityConverter.ToSyncEntity<cn.dalrerio.peltalin.sync.entity.SyncHangOrderServeDish>(data);
            if (syncEntity != null)
            {
                // Missing ids become 0, and a 0 hangOrderUId or hangOrderItemUid makes
                // SelfServiceOrderProductDishesStatus return at once. A missing isLater becomes
                // false, so it is treated as a request to call the dish. quantity is copied
                // without a default.
                var hangOrderServeDish = new HangOrderServeDish()
                {
                    id = syncEntity.id ?? 0L,
                    userId = syncEntity.userId ?? 0L,
                    cartItemId = syncEntity.cartItemId ?? 0L,
                    orderNo = syncEntity.orderNo ?? string.Empty,
                    orderItemId = syncEntity.orderItemId ?? 0L,
                    productUid = syncEntity.productUid ?? 0L,
                    hangOrderUId = syncEntity.hangOrderUId ?? 0L,
                    hangOrderItemUid = syncEntity.hangOrderItemUid ?? 0L,
                    quantity = syncEntity.quantity,
                    isLater = syncEntity.isLater ?? false,
                    orderBatchUid = syncEntity.orderBatchUid ?? 0L
                };
                LoggerFactory.GetLogger().Debug("SyncHangOrderServeDish接收到数据: " + hangOrderServeDish.ToJson());
                SelfServiceOrderProductDishesStatus(hangOrderServeDish);
            }

            return false;
        }

        /// <summary>
        /// 自助单商品设置等叫/叫起
        /// </summary>
        /// <param name="hangOrderServeDish"></param>
        private void SelfServiceOrderProductDishesStatus(HangOrderServeDish hangOrderServeDish)
        {
            // A null record or a zero order or item uid leaves the order untouched.
            if (hangOrderServeDish == null || hangOrderServeDish.hangOrderUId == 0 || hangOrderServeDish.hangOrderItemUid == 0) return;
            //在订单中找到菜品 hangOrderUId  
            var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
            var pendingOrder = pendingOrderRepository.GetPendinOrderByUid(hangOrderServeDish.hangOrderUId);
            // The table status is found through the pending order uid; the status methods read its
            // Uid and RowVersion.
            var tableStatus = ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByPendingOrderUid(hangOrderServeDish.hangOrderUId);            //桌态
            if (pendingOrder != null && pendingOrder.Order != null)
            {
                string tableInfo = string.Empty;
                string queryError = string.Empty;
                Customer currentCustomer = new Customer();
                var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                // The customer is queried only for a positive CustomerUid; otherwise the empty
                // Customer created above is passed on to printing.
                if (pendingOrder.Order.CustomerUid > 0)        //会员UID
                {
                    customerServices.QueryCustomerByUid(pendingOrder.Order.CustomerUid, 0, out currentCustomer, out queryError);
                    // A failed query is only logged; processing continues with whatever the query
                    // returned in currentCustomer.
                    if (!string.IsNullOrEmpty(queryError))
                    {
                        LoggerFactory.GetLogger().Error(PeltaLin.LocalizeExtensions.Localize("自助单商品设置等叫/叫起查询会员失败，具体信息：") + queryError);
                    }
                }
                RestaurantTable rt = RestaurantTableManager.GetRestaurantTableByUId(pendingOrder.Order.TableUid);
                RestaurantArea ra = RestaurantAreaManager.GetRestaurantAreaByUId(pendingOrder.Order.RegionUid);
                // The label is built as "area table" only when both are found; otherwise it stays
                // empty and later labels start with a space.
                if (rt != null && ra != null)
                {
                    tableInfo = string.Format("{0} {1}", ra.Name, rt.Name);  
                }
                // Normal collects items to be called up, Default collects items to be held; the
                // names are the reverse of the methods they feed.
                List<long> dishesStatusNormalUids = new List<long>();
                List<long> dishesStatusDefaultUids = new List<long>();
                foreach (var item in pendingOrder.Items)
                {
                    // Only the item whose Uid equals hangOrderItemUid is taken. For example, with
                    // order items 11 and 12 and a message for item 12 with isLater true,
                    // dishesStatusDefaultUids becomes [12] and DelayedProduction runs. If no item
                    // matches, both lists stay empty and nothing is sent.
                    if (hangOrderServeDish.isLater == true && hangOrderServeDish.hangOrderItemUid == item.Uid)
                    {
                        dishesStatusDefaultUids.Add(item.Uid);
                    }
                    else if (hangOrderServeDish.isLater == false && hangOrderServeDish.hangOrderItemUid == item.Uid)
                    {
                        dishesStatusNormalUids.Add(item.Uid);
                    }
                }
                //普通
                if (dishesStatusNormalUids.Count > 0)
                {
                    // Because isLater has a single value per record, at most one list is filled;
                    // the else keeps the two requests from both running.
                    DishesStatusNormal(pendingOrder, tableStatus, tableInfo, currentCustomer, dishesStatusNormalUids);
                }
                else if (dishesStatusDefaultUids.Count > 0)
                {
                    DelayedProduction(pendingOrder, tableStatus, tableInfo, currentCustomer, dishesStatusDefaultUids);
                }
            }
        }

        /// <summary>
        /// 叫起
        /// </summary>
        /// <param name="pendingOrderExtend"></param>
        /// <param name="tableStatus"></param>
        /// <param name="tableInfo"></param>
        /// <param name="currentCustomer"></param>
        /// <param name="dishesStatusDefaultUids"></param>
        private void DishesStatusNormal(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, string tableInfo, Customer currentCustomer, List<long> dishesStatusDefaultUids)
        {
            DishesStatus tmpSelectedDishesStatus = DishesStatus.Normal;
            // The row versions of the table status and pending order go along with the uids.
            var modifyDishesStatusRequestModel = new ModifyDishesStatusRequestModel
            {
                TableStatusUid = tableStatus.Uid,
                TableStatusRowVersion = tableStatus.RowVersion,
                PendingOrderUid = pendingOrderExtend.Order.Uid,
                PendingOrderRowVersion = pendingOrderExtend.Order.RowVersion,
                PendingOrderItemUids = dishesStatusDefaultUids,
                PendingOrderItemProductUids = pendingOrderExtend.Items?.Where(T => dishesStatusDefaultUids.Contains(T.Uid))?.GroupBy(T => T.Uid)?.Select(T => T.First().ProductUid)?.ToList(),
                DishesStatus = tmpSelectedDishesStatus
            };
            var errorMessage = string.Empty;

            // Sends request code 2003 and blocks until a reply; false means the status change was
            // not applied and errorMessage holds the reason.
            var isSuccess = BaseClientAction.SendAndWaitResponse(2003,
                                                                 modifyDishesStatusRequestModel,
                                                                 out errorMessage);
            if (isSuccess)   //修改菜品状态成功
            {
                // With the setting at "1" (also the default when unset) the changed items are
                // printed; any other value prints no items and passes a doorplate text of the
                // table label plus the status name instead.
                bool isModifyStatusCalled = settingRepository.GetValue(SystemSettingKey.IsNoEnableKitchenPrintersRecall, "1") == "1" ? true : false;
                List<PeltaLin.Domain.Objects.PendingOrderItem> changedOrderItems = isModifyStatusCalled ? pendingOrderExtend.Items?.Where(T => dishesStatusDefaultUids.Contains(T.Uid))?.ToList() : null;
                string modifyDishesStatusDoorplate = isModifyStatusCalled ? null : tableInfo + " " + DishesStatusUtil.SwitchDishesStatusName(tmpSelectedDishesStatus);
                // Called items are sent to the kitchen with KitchenOrderState.Back; the print flag
                // comes from the Normal status.
                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(
                    pendingOrderExtend,
                    currentCustomer,
                    ChineseFoodOrderPrintManager.GetKitchenPrintFlag(tmpSelectedDishesStatus),
                    KitchenOrderState.Back,//自助单默认是传菜的
                    tableInfo,
                    changedOrderItems,
                    modifyDishesStatusDoorplate,
                    null, "");
            }
        }

        /// <summary>
        /// 等叫
        /// </summary>
        /// <param name="pendingOrderExtend"></param>
        /// <param name="tableStatus"></param>
        /// <param name="tableInfo"></param>
        /// <param name="currentCustomer"></param>
        /// <param name="delayedProductionUids"></param>
        private void DelayedProduction(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, string tableInfo, Customer currentCustomer, List<long> delayedProductionUids)
        {
            // Same flow as DishesStatusNormal, but with the DelayedProduction status, its own
            // setting and kitchen state, and a logged error on failure.
            DishesStatus tmpSelectedDishesStatus = DishesStatus.DelayedProduction;
            var modifyDishesStatusRequestModel = new ModifyDishesStatusRequestModel
            {
                TableStatusUid = tableStatus.Uid,
                TableStatusRowVersion = tableStatus.RowVersion,
                PendingOrderUid = pendingOrderExtend.Order.Uid,
                PendingOrderRowVersion = pendingOrderExtend.Order.RowVersion,
                PendingOrderItemUids = delayedProductionUids,
                PendingOrderItemProductUids = pendingOrderExtend.Items?.Where(T => delayedProductionUids.Contains(T.Uid))?.GroupBy(T => T.Uid)?.Select(T => T.First().ProductUid)?.ToList(),
                DishesStatus = tmpSelectedDishesStatus
            };
            var errorMessage = string.Empty;

            var isSuccess = BaseClientAction.SendAndWaitResponse(2003,
                                                                 modifyDishesStatusRequestModel,
                                                                 out errorMessage);
            if (isSuccess)
            {
                // Reads IsNoEnableKitchenPrintersWaiting rather than the recall setting; "1", the
                // default, prints the held items, while any other value prints only a doorplate
                // line.
                bool isModifyStatusCalled = settingRepository.GetValue(SystemSettingKey.IsNoEnableKitchenPrintersWaiting, "1") == "1" ? true : false;
                List<PeltaLin.Domain.Objects.PendingOrderItem> changedOrderItems = isModifyStatusCalled ? pendingOrderExtend.Items?.Where(T => delayedProductionUids.Contains(T.Uid))?.ToList() : null;
                string modifyDishesStatusDoorplate = isModifyStatusCalled ? null : tableInfo + " " + DishesStatusUtil.SwitchDishesStatusName(tmpSelectedDishesStatus);
                // Held items go to the kitchen with KitchenOrderState.DelayedProduction.
                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(
                    pendingOrderExtend,
                    currentCustomer,
                    ChineseFoodOrderPrintManager.GetKitchenPrintFlag(tmpSelectedDishesStatus),
                    KitchenOrderState.DelayedProduction,
                    tableInfo,
                    changedOrderItems,
                    modifyDishesStatusDoorplate,
                    null, "");

            }
            else
            {
                // errorMessage is the text returned by SendAndWaitResponse for the rejected
                // request.
                LoggerFactory.GetLogger().Error("自助单商品设置等叫/叫起失败，具体信息：" + errorMessage);
            }

        }
        #endregion
    }
}
