/*
 * Deletes one pending order from client storage through two entry points that check the same
 * request fields in the same order. Execute is the path taken after the host has answered: it
 * deletes from the request and then hands the callback the host's notify data, read as a
 * DeletePendingOrderSyncModel. SyncExecute does the same deletion directly and hands the callback
 * the request model itself. Neither override calls the other, so the base class's Execute, which
 * forwards into SyncExecute, is not used here.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class DeletePendingOrderClientAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse Execute(int userId, ActionItem actionItem, ActionResponse actionResponse, Action<object> callBack)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<DeletePendingOrderRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // The !(x > 0) form refuses zero and negative values alike; PendingOrderRowVersion
            // must pass the same test, although only the two uids reach the service.
            if (!(actionData.PendingOrderUid > 0))
            {
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！");
            }

            if (!(actionData.TableStatusUid > 0))
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }

            if (!(actionData.PendingOrderRowVersion > 0))
            {
                return ActionResponse.Fail("请求参数\"PendingOrderRowVersion\"无效！");
            }

            var pendingOrderClientService = new PendingOrderClientService();
            pendingOrderClientService.DeletePendingOrder(userId, actionData.PendingOrderUid, actionData.TableStatusUid);
            // The callback here gets the host's data rather than the request; the as cast yields
            // null if the returned object is of another type, and null is then passed on.
            var returnData = actionResponse.GetNotifyData<DeletePendingOrderSyncModel>() as DeletePendingOrderSyncModel;
            callBack?.Invoke(returnData);

            return ActionResponse.Success();
        }

        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<DeletePendingOrderRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (!(actionData.PendingOrderUid > 0))
            {
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！");
            }

            if (!(actionData.TableStatusUid > 0))
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }

            if (!(actionData.PendingOrderRowVersion > 0))
            {
                return ActionResponse.Fail("请求参数\"PendingOrderRowVersion\"无效！");
            }

            var pendingOrderClientService = new PendingOrderClientService();
            pendingOrderClientService.DeletePendingOrder(userId, actionData.PendingOrderUid, actionData.TableStatusUid);

            callBack?.Invoke(actionData);

            return ActionResponse.Success();
        }
    }
}
