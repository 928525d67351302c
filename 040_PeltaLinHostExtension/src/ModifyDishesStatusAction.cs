/*
 * Validates a request to change the dishes status of chosen items in one pending order, then
 * forwards it to PendingOrderService.ModifyDishesStatus. The request model is then passed to the
 * optional callback, and a success response is returned.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;
using System.Linq;

namespace PeltaLin.HostExtension
{
    internal class ModifyDishesStatusAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！", false);
            }
            var req = actionItem.GetActionData<ModifyDishesStatusRequestModel>();
            if (req == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！", false);
            }
            // A null list and an empty list are rejected in the same way, so the service always
            // receives at least one item uid.
            if (req.PendingOrderItemUids == null || req.PendingOrderItemUids.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"PendingOrderItemUids\"无效！", false);
            }
            if (req.PendingOrderUid == 0)
            {
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！", false);
            }
            // Only negative values are rejected, so zero and any positive status pass through to
            // the service.
            if (req.DishesStatus < 0)
            {
                return ActionResponse.Fail("请求参数\"DishesStatus\"无效！", false);
            }

            var service = new PendingOrderService();
            service.ModifyDishesStatus(userId, req.PendingOrderUid, req.PendingOrderItemUids, req.DishesStatus);

            // The callback receives the validated request model, not a value returned by the
            // service.
            if (callBack == null)
            {
            }
            else callBack(req);

            return ActionResponse.Success(default(string), true);
        }
    }
}
