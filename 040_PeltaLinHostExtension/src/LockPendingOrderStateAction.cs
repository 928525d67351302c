/*
 * Validates a request to lock or unlock one pending order's state, then applies it through
 * PendingOrderService. The request model is read from the ActionItem and must carry a nonzero
 * PendingOrderUid. After the service call, the model is passed to the optional callback and a
 * success response is returned.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;

namespace PeltaLin.HostExtension
{
    internal class LockPendingOrderStateAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！", false);
            }
            var req = actionItem.GetActionData<LockPendingOrderStateRequestModel>();
            if (req == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！", false);
            }
            if (req.PendingOrderUid == 0)
            {
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！", false);
            }

            var service = new PendingOrderService();
            // Only ActionType 2004 takes the lock path and passes the requested LockState. Any
            // other action type that reaches this method unlocks the order instead.
            if (actionItem.ActionType == 2004)
            {
                PendingOrderState state;
                service.LockPendingOrderState(userId, req.PendingOrderUid, req.LockState, out state);
            }
            else
            {
                service.UnlockPendingOrderState(userId, req.PendingOrderUid);
            }

            if (callBack == null)
            {
            }
            else callBack(req);

            return ActionResponse.Success(default(string), true);
        }
    }
}
