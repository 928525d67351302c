/*
 * Answers a read-only query for one table: after validating the request it loads the table's
 * pending orders and table statuses and returns them together in a SyncHostData.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;

namespace PeltaLin.HostExtension
{
    class QueryPendingOrderByTableUidAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            var actionData = actionItem.GetActionData<SyncHostDataRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.userId == 0)
            {
                return ActionResponse.Fail("请求参数\"userId\"无效！");
            }
            else if (actionData.tableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"tableUid\"无效！");
            }
            // The lookups use the userId parameter; the payload's userId is only checked for being
            // non-zero.
            var syncData = new SyncHostData();
            syncData.TableUid = actionData.tableUid;
            var pendingOrderService = new PendingOrderService();
            var orders = pendingOrderService.GetOrders(userId, actionData.tableUid);
            syncData.OrderExtends = orders;

            var tableStatusService = new TableStatusService();
            syncData.Tables = tableStatusService.GetTableStatusByTableUid(userId, actionData.tableUid);
            // No lock is taken and nothing is changed; the result goes back to the caller through
            // SuccessWithoutNotifyClient.
            return ActionResponse.SuccessWithoutNotifyClient(syncData);
        }
    }
}
