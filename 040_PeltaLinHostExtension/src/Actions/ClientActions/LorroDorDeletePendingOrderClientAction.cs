/*
 * Deletes several pending orders at once for a group of linked tables. The sync model's
 * DeleteModels list is split into one sequence of pending order uids and one of table status uids,
 * and both go to the pending order client service together with the user. The callback then
 * receives the whole model.
 */
using System;
using System.Linq;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class LorroDorDeletePendingOrderClientAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<LorroDorDeletePendingOrderSyncModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (actionData.DeleteModels.Count <= 0)
            {
                return ActionResponse.Fail("请求参数\"DeleteModels\"无效！");
            }

            // Both Select calls are lazy and keep the list order, so the i-th uid in each sequence
            // comes from the same delete model; they run only when the service enumerates them.
            var pendingOrderUids = actionData.DeleteModels.Select(i => i.PendingOrderUid);
            var tableUids = actionData.DeleteModels.Select(i => i.TableStatusUid);
            var pendingOrderClientService = new PendingOrderClientService();
            pendingOrderClientService.DeletePendingOrder(userId, pendingOrderUids, tableUids);

            callBack?.Invoke(actionData);

            return ActionResponse.Success();
        }
    }
}
