/*
 * Handles a client action by reading its payload as a ChangeTableStatusAndPendingOrderSimpleDto,
 * rejecting the request when that payload can't be read, and otherwise handing it to
 * ChangeTableStatusAndPendingOrderSimpleClientService.AddOrUpdateBySimple for the given user.
 */
using System;
using PeltaLin.HostExtension.Actions.ClientActions;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 更改桌台和订单
    /// </summary>
    class ChangeTableStatusAndPendingOrderSimpleAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            var actionData = actionItem.GetActionData<ChangeTableStatusAndPendingOrderSimpleDto>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"Status\"无效！");
            }
            var changeTableStatusSyncIBasePendingOrder = new ChangeTableStatusAndPendingOrderSimpleClientService();
            changeTableStatusSyncIBasePendingOrder.AddOrUpdateBySimple(userId, actionData);
            // The callback, when supplied, receives the same DTO that was just stored and runs
            // only after AddOrUpdateBySimple returns; the success response itself carries no data.
            if (callBack != null)
            {
                callBack(actionData);
            }
            return ActionResponse.Success((string)null);
        }
    }
}
