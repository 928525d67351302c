/*
 * Changes the status of dishes on one or more pending orders. Execute validates the request,
 * builds one lock entry per model with the client's row versions, locks the affected tables,
 * passes flattened order and item uids to PendingOrderService.ModifyDishesStatus, logs the change
 * and returns the resulting sync data under code 6004. The lock is released in finally on every
 * path past TryLock.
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
    /// 方法形式对接餐饮系统菜品操作
    /// </summary>
    partial class LorroDorModifyDishesStatusAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<LorroDorModifyDishesStatusRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.Models.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"Models\"无效！");
            }
            else if (actionData.DishesStatus < 0)
            {
                // Only negative values get here; a status of zero passes validation.
                return ActionResponse.Fail("请求参数\"DishesStatus\"无效！");
            }

            // Unlike deletion, these entries carry the table status and order row versions sent by
            // the client, so TryLock works with the versions the client last saw.
            List<PendingOrderMeta> metas = buildMetas(token, actionItem, actionData);
            ActionResponse notifyResult;
            var lockOrders = new TableJoinLockset(userId);
            if (!lockOrders.TryLock(metas, out notifyResult))
            {
                return notifyResult;
            }
            try
            {
                List<long> orderUids;
                List<long> orderItemUids;
                orderAndItemUids(actionData, out orderUids, out orderItemUids);


                string strMessage;
                ChangeTableStatusAndPendingOrderSimpleDto syncData;
                var pendingOrderService = new PendingOrderService();
                // On failure the service's message is returned as an Abort and nothing is logged;
                // the finally block still releases the lock.
                if (!pendingOrderService.ModifyDishesStatus(userId, actionItem.FromDeviceId, orderUids, orderItemUids, actionData.DishesStatus, out strMessage, out syncData))
                {
                    return ActionResponse.Abort(strMessage);
                }
                var tableOptLogService = new TableOptLogService();
                tableOptLogService.lorroDorModifyDishesStatusOptLog(token, actionItem, actionData.DishesStatus, syncData);
                return ActionResponse.Success(6004, syncData);
            }
            finally
            {
                lockOrders.ReleaseLock();
            }
        }

        #region private

        /// <summary>
        /// Flattens the models into two lists and loses which item belongs to which order. For
        /// models {order 10, items 1, 2} and {order 11, item 3} it yields orders [10, 11] and items
        /// [1, 2, 3]; duplicates are kept.
        /// </summary>
        private void orderAndItemUids(LorroDorModifyDishesStatusRequestModel actionData, out List<long> orderUids, out List<long> orderItemUids)
        {
            orderUids = new List<long>();
            orderItemUids = new List<long>();
            foreach (var item in actionData.Models)
            {
                orderUids.Add(item.PendingOrderUid);
                orderItemUids.AddRange(item.PendingOrderItemUids);
            }
        }
        /// <summary>
        /// One entry per model in request order, with no deduplication, so two models for the same
        /// order give two entries.
        /// </summary>
        List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, LorroDorModifyDishesStatusRequestModel actionData)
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
                    TableStatusUid = actionDatailtem.TableStatusUid,
                    TableStatusRowVersion = actionDatailtem.TableStatusRowVersion,
                    PendingOrderUid = actionDatailtem.PendingOrderUid,
                    PendingOrderRowVersion = actionDatailtem.PendingOrderRowVersion,
                };
                metaList.Add(meta);
            }
            return metaList;
        }
        #endregion
    }
}
