/*
 * Deletes every pending order the client holds for one table. The request model must be present
 * and carry a nonzero userId and a nonzero tableUid, and the first check that fails decides the
 * message returned. The pending order client service then deletes by the table uid alone.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class DeleteHostDataClientAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            // The userId inside the request is only checked for zero; the deletion uses tableUid
            // and never reads the method's own userId argument.
            var actionData = actionItem.GetActionData<DeleteHostDataRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if(actionData.userId == 0)
            {
                return ActionResponse.Fail("请求参数\"userId\"无效！");
            }
            else if (actionData.tableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"tableUid\"无效！");
            }

            var pendingOrderClientService = new PendingOrderClientService();
            pendingOrderClientService.DeletePendingOrderByTableUid(actionData.tableUid);

            callBack?.Invoke(actionData);
            return ActionResponse.Success();

        }
    }
}
