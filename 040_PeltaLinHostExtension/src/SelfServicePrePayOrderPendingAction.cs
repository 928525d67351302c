/*
 * Opens a table and creates a pending order for a prepaid self-service order, with recovery for
 * retries. After validating the table status, order and items, it marks the table as ordered by
 * this device, stamps the order and takes a table lock. Inside the lock it reads the recovery
 * state for the self-service order number, the table status and the order. A pending order that is
 * already saved lets only the original device continue. A history without a saved order sends a
 * repeat reply listing what the client should delete. Otherwise PendingOrderService opens the
 * table and adds the order, and the result is logged.
 */
using System;
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    internal partial class SelfServicePrePayOrderPendingAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");
            var req = actionItem.GetActionData<SelfOrderKaiTaiAndAddPendingOrderRequestModel>();
            if (req == null) return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (req.TableStatus == null) return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
            if (req.TableStatus.RegionUid == 0) return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
            if (req.TableStatus.TableUid == 0) return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            if (req.TableStatus.CashierUid == 0) return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            if (req.TableStatus.Uid == 0) return ActionResponse.Fail("请求参数\"Uid\"无效！");
            if (req.Order == null || req.Order.Uid == 0) return ActionResponse.Fail("请求参数\"Order\"无效！");
            if (req.OrderItems == null || req.OrderItems.Count() == 0) return ActionResponse.Fail("请求参数\"OrderItems\"无效！");

            // The order and items used from here on come from AddPendingOrderRequestModel, not
            // from the req.Order and req.OrderItems checked above.
            IProductStockOccupateableWithPendingOrder request = req.AddPendingOrderRequestModel;
            var order = request.Order;
            var orderItems = request.OrderItems;

            // 设置桌台订单所属人员
            req.TableStatus.UpdatedBy = actionItem.FromDeviceId;
            // The status is overwritten whatever the client sent.
            req.TableStatus.Status = TableInStatus.Ordered; // 强制使用这个状态

            // 设置挂单相关人员信息
            order.OptCashierUid = actionItem.CashierUid;
            order.UpdatedBy = actionItem.FromDeviceId;

            var meta = this.buildMeta(token, actionItem, req);
            ActionResponse errResp;
            var lockset = new TableJoinLockset(userId);
            // If the lock fails, its response is returned; the stamps above are already on the
            // request objects, but nothing has been saved.
            if (lockset.TryLock(meta, out errResp) == false) return errResp;
            try
            {
                var svr = new PendingOrderService();
                var recoveryService = new SelfServiceOrderRecoveryDataService();
                // Recovery is keyed on the order's last self-service order number together with
                // the table status uid and order uid.
                var selfOrderNo = order.GetLastSelfServiceOrderNo();
                var state = recoveryService.GetState(userId, selfOrderNo, 0, 0, req.TableStatus.Uid, order.Uid);
                if (state.IsPendingOrderPersisted)
                {
                    if (SelfServiceOrderRecoveryPolicy.CanResume(state.History, actionItem.FromDeviceId))
                    {
                        LoggerFactory.GetLogger().InfoFormat("先支付自助单销售单补偿：自助单号={0}，Action=4004，设备ID={1}，主机挂单已存在，允许原设备继续生成销售单。",
                            selfOrderNo, actionItem.FromDeviceId);
                        return ActionResponse.Success((string)null);
                    }
                    // Any other device gets code -1002 and a message asking it to refresh.
                    return ActionResponse.Create(-1002, "已被其他设备下单了，请刷新后操作", false, 0, null);
                }

                if (state.History != null)
                {
                    var repeatData = new ChangeTableStatusAndPendingOrderSimpleDto();
                    repeatData.DeleteSelfOrderNos = new List<string>() { selfOrderNo };
                    // Table status and order uids join the delete lists only when the host does
                    // not hold them; for example, a history with a saved table status but no order
                    // yields the order number plus the order uid.
                    if (!state.HasRequestedTableStatus)
                    {
                        repeatData.DeleteTableStatusUIds = new List<long>() { req.TableStatus.Uid };
                    }
                    if (!state.HasRequestedPendingOrder)
                    {
                        repeatData.DeletePendingOrderUIds = new List<long>() { order.Uid };
                    }
                    return ActionResponse.Repeat(req.IsAuto ? "" : "已被其他设备操作了，请刷新后操作", (int)RetCode.UpdateSuccess, repeatData);
                }

                string msg;
                ChangeTableStatusAndPendingOrderSimpleDto data;
                if (svr.KaiTaiAndAddPendingOrder(req.TableStatus, order, orderItems, req.Payments, out msg, out data) == false)
                {
                    // An empty failure message gets a default before the action aborts.
                    if (string.IsNullOrEmpty(msg)) msg = "先支付自助单挂单失败，请确认后重新操作！";
                    return ActionResponse.Abort(msg);
                }

                var dtSvr = new TableOptLogService();
                dtSvr.kaiTaiAndAddPendingOrderOptLog(token, actionItem, data);
                return ActionResponse.Success((int)RetCode.UpdateSuccess, data); // 6004
            }
            finally
            {
                lockset.ReleaseLock();
            }
        }
        /// <summary>
        /// SelfOrderUid comes from Order.SourceUid, so the lock follows the self-service order
        /// rather than the pending order uid.
        /// </summary>
        private SelfOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SelfOrderKaiTaiAndAddPendingOrderRequestModel actionData)
        {
            return new SelfOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,

                TableUid = actionData.Order.TableUid,
                TableStatusUid = actionData.TableStatus.Uid,
                TableStatusRowVersion = actionData.TableStatus.RowVersion,
                SelfOrderUid = actionData.Order.SourceUid, // 自助单UID
            };
        }
    }
}
