/*
 * Replaces the client's data for one table with the host's copy. After the SyncHostData is read, a
 * TableUid of zero ends the call with success and no work. Otherwise the table statuses and then
 * the order extends for that table go to each service's syncTableData, and the callback gets the
 * data.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class SyncHostTableDataAction: EmptyClientAction, IClientAction
    {

        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
           var actionData = actionItem.GetActionData<SyncHostData>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (actionData.TableUid==0)
                return ActionResponse.Success();
            var tableStatusClientService = new TableStatusClientService();
            var client = new PendingOrderClientService();
            // Unlike SyncHostDataAction, both lists are passed even when null; what a null list
            // does is decided inside syncTableData.
            tableStatusClientService.syncTableData(userId, actionData.TableUid, actionData.Tables);
            client.syncTableData(userId, actionData.TableUid, actionData.OrderExtends);
            callBack?.Invoke(actionData);
            return ActionResponse.Success();

        }

    }
}
