/*
 * Writes a host data snapshot into client storage. The action data is read as SyncHostData. Table
 * statuses are added through the table status client service and order extends through the pending
 * order client service, each only when its list is not null. The callback then receives the
 * snapshot.
 */
using System;
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class SyncHostDataAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            var actionData = actionItem.GetActionData<SyncHostData>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            var tableStatusClientService = new TableStatusClientService();
            var client = new PendingOrderClientService();
            var selfServiceOrderHistoryService = new SelfServiceOrderHistoryService();

            // The two lists are applied independently, so a snapshot that carries only one of them
            // updates only that part of client storage.
            if (actionData.Tables != null)
            {
                tableStatusClientService.AddRange(false,actionData.Tables, null);
            }

            if (actionData.OrderExtends != null)
            {
                client.AddRange(userId, actionData.OrderExtends);
            }

            callBack?.Invoke(actionData);
            return ActionResponse.Success();
        }
    }
}
