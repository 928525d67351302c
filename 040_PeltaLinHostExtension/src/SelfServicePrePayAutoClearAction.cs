/*
 * Records that a prepaid self-service order has been cleared and keeps two devices from handling
 * the same order. Under a self-order lock keyed by the order uid and number, it reads the recovery
 * state using only the order number. If a history already exists, the same device may carry on and
 * any other device is told to drop the order. Otherwise it writes a history row naming this
 * device, logs the operation and returns success.
 */
using System;
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;
using SelfServiceOrderHistory = PeltaLin.Domain.Objects.SelfServiceOrderHistory;

namespace PeltaLin.HostExtension
{
    internal partial class SelfServicePrePayAutoClearAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");
            var req = actionItem.GetActionData<SelfServicePrePayAutoClearRequestModel>();
            if (req == null) return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (req.UId == 0) return ActionResponse.Fail("请求参数\"UId\"无效！");
            // Only null is rejected; an empty order number passes.
            if (req.OrderNo == null) return ActionResponse.Fail("请求参数\"OrderNo\"无效！");

            var meta = this.buildMeta(token, actionItem, req);
            ActionResponse errResp;
            object opsLockToken;
            var lockset = new SelfOrderLockset(userId, true);

            // The token returned here must be passed back to UnlockMeta together with the same
            // meta.
            if (lockset.TryLockMeta(meta, out errResp, out opsLockToken) == false) return errResp;
            try
            {
                var historyService = new SelfServiceOrderHistoryService();
                var recoveryService = new SelfServiceOrderRecoveryDataService();
                var orderNo = req.OrderNo;
                // Only the order number is supplied; the other ids are passed as zero.
                var state = recoveryService.GetState(userId, orderNo, 0, 0, 0, 0);
                if (state.History != null)
                {
                    if (SelfServiceOrderRecoveryPolicy.CanResume(state.History, actionItem.FromDeviceId))
                    {
                        LoggerFactory.GetLogger().InfoFormat("先支付自助单销售单补偿：自助单号={0}，Action=4005，设备ID={1}，主机已处理，允许原设备继续生成销售单。",
                            orderNo, actionItem.FromDeviceId);
                        // The same device retrying after the host has already recorded the order
                        // gets plain success, so it can go on to create the sales order.
                        return ActionResponse.Success((string)null);
                    }

                    var data = new ChangeTableStatusAndPendingOrderSimpleDto();
                    data.DeleteSelfOrderNos = new List<string>() { orderNo };
                    // Other devices are told to delete the order locally; automatic requests get
                    // an empty message.
                    return ActionResponse.Repeat(req.IsAuto ? "" : "已被其他设备操作了，请刷新后操作", (int)RetCode.UpdateSuccess, data);
                }
                // This history row, with UpdateBy set to this device, is what CanResume matches
                // when the request is retried.
                historyService.AddServiceOrderHistory(new SelfServiceOrderHistory
                {
                    UId = req.UId,
                    OrderNo = orderNo,
                    UserId = userId,
                    UpdateBy = actionItem.FromDeviceId
                });

                var dtSvr = new TableOptLogService();
                dtSvr.selfServicePrePayAutoClear(token, actionItem, req);
                return ActionResponse.Success((string)null);
            }
            finally
            {
                lockset.UnlockMeta(meta, opsLockToken);
            }
        }
        private SelfOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SelfServicePrePayAutoClearRequestModel actionData)
        {
            return new SelfOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                SelfOrderUid = actionData.UId,
                SelfOrderNo = actionData.OrderNo,
            };
        }
    }
}
