/*
 * Moves dishes from one pending order to another. The source and target orders are required, and
 * the target must receive at least one item, while the source item list is optional. Every order
 * and item present is stamped with the caller's user id. PendingOrderService then moves them in
 * one call before the callback runs.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 转菜操作
    /// </summary>
    internal class ZhuanCaiAction : IAction
    {
        #region Implements of IAction

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="userId">用户编号</param>
        /// <param name="actionItem">操作集</param>
        /// <param name="callBack">回调函数</param>
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }
            ZhuanCaiRequestModel request = actionItem.GetActionData<ZhuanCaiRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.FromOrder == null)
            {
                return ActionResponse.Fail("请求参数\"FromOrder\"无效！");
            }
            if (request.ToOrder == null)
            {
                return ActionResponse.Fail("请求参数\"ToOrder\"无效！");
            }
            if (request.ToOrderItems == null || request.ToOrderItems.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"ToOrderItems\"无效！");
            }
            request.FromOrder.UserId = userId;
            // A null or empty source item list is not an error. It is simply not stamped, and it
            // goes to the service as received.
            if (request.FromOrderItems != null && request.FromOrderItems.Count() > 0)
            {
                foreach (var fromOrderItem in request.FromOrderItems)
                {
                    fromOrderItem.UserId = userId;
                }
            }
            request.ToOrder.UserId = userId;
            foreach (var toOrderItem in request.ToOrderItems)
            {
                toOrderItem.UserId = userId;
            }
            PendingOrderService service = new PendingOrderService();
            // The arguments pair each order with its items: source order, source items, target
            // order, target items.
            service.ChangePendingOrderItemToOtherOrder(request.FromOrder, request.FromOrderItems, request.ToOrder, request.ToOrderItems);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
