/*
 * Applies a batch of order and table status changes sent as models. Execute first stamps the user,
 * cashier and device onto each model, then builds lock entries, checks the version limit and
 * locks. Inside the lock it reads the prior state, runs PendingOrderService.Modify, attaches stock
 * occupation details, logs before and after, and passes the result to RestaurantTableService. The
 * stamping happens first so Modify receives models already carrying those fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Actions.ClientActions;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 方法形式对接餐饮系统
    /// </summary>
    partial class LorroDorModifyOrderAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<LorroDorOrderRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.Models.Count <= 0)
            {
                return ActionResponse.Fail("请求参数\"Models\"无效！");
            }


            foreach (var item in actionData.Models)
            {
                IProductStockOccupateableWithPendingOrder request = item;
                if (request.Order != null)
                {
                    request.Order.UserId = userId;
                    request.Order.OptCashierUid = actionItem.CashierUid;
                    request.Order.UpdatedBy = actionItem.FromDeviceId;
                }
                if (request.OrderItems != null)
                {
                    foreach (var orderItem in request.OrderItems)
                    {
                        orderItem.UserId = userId;
                    }
                }
                // TableStatus is dereferenced without a null check, so every model must carry one;
                // Order and OrderItems are optional.
                item.TableStatus.UserId = userId;
                item.TableStatus.UpdatedBy = actionItem.FromDeviceId;
            }



            var metas = buildMetas(token, actionItem, actionData);
            var versionLimitService = new VersionLimitService();
            ActionResponse notifyResult;
            // Checked before locking, so a request refused here never takes the lock.
            if (versionLimitService.isVersionLimit(token, actionItem.ActionType, metas, out notifyResult))
            {
                return notifyResult;
            }

            var lockOrders = new TableJoinLockset(userId);
            if (!lockOrders.TryLock(metas, out notifyResult))
            {
                return notifyResult;
            }
            try
            {
                var tableStatusUids = actionData.Models.Select(i => i.TableStatus.Uid).ToList();
                var changeTableStatusAndPendingOrderSimpleService = new ChangeTableStatusAndPendingOrderSimpleService();
                // Captured under the lock but before Modify, giving the log call the state that
                // the change replaced.
                ChangeTableStatusAndPendingOrderSimpleDto beforeCacheData = changeTableStatusAndPendingOrderSimpleService.GetOrderByTableStatusUids(userId, tableStatusUids);


                string strMessage;
                //操作订单  
                ChangeTableStatusAndPendingOrderSimpleDto syncData = new ChangeTableStatusAndPendingOrderSimpleDto();
                var pendingOrderService = new PendingOrderService();
                // The out parameter replaces the DTO created above with whatever Modify returns;
                // the null check further down guards that result.
                if (!pendingOrderService.Modify(userId, actionData.Models, out strMessage, out syncData))
                {
                    return ActionResponse.Abort(strMessage);
                }

                var inventoryLockCaculateService = new InventoryLockCaculateServices();
                List<ProductStockOccupationDetail> productStockOccupationDetails;
                // Stock occupation is computed from the request models rather than from syncData,
                // and is attached only when Modify returned a DTO.
                inventoryLockCaculateService.SetProductStockOccupationDetails(userId, actionData.Models, out productStockOccupationDetails);
                if (syncData != null)
                {
                    syncData.ProductStockOccupationDetails = productStockOccupationDetails;
                }


                var tableOptLogService = new TableOptLogService();
                // Both snapshots go to the log: syncData from after the change and beforeCacheData
                // from before it.
                tableOptLogService.lorroDorBatchOptLog(token, actionItem, syncData, beforeCacheData);

                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(syncData, userId);
                return ActionResponse.Success(6004, syncData);
            }
            finally
            {
                lockOrders.ReleaseLock();
            }
        }
        #region private

        /// <summary>
        /// One entry per model. Order uid and row version are set only when the model has an Order,
        /// so a table-only model locks with the default order values.
        /// </summary>
        private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, LorroDorOrderRequestModel actionData)
        {
            List<PendingOrderMeta> metaList = new List<PendingOrderMeta>();
            foreach (var actionDatailtem in actionData.Models)
            {
                var meta = new PendingOrderMeta()
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,
                    ActionType = actionItem.ActionType,
                    TableStatusUid = actionDatailtem.TableStatus.Uid,
                    TableStatusRowVersion = actionDatailtem.TableStatus.RowVersion,
                };
                IProductStockOccupateableWithPendingOrder request = actionDatailtem;
                if (request.Order != null)
                {
                    meta.PendingOrderUid = request.Order.Uid;
                    meta.PendingOrderRowVersion = request.Order.RowVersion;
                }
                metaList.Add(meta);
            }
            return metaList;
        }
        #endregion
    }
}
