/*
 * Confirms a batch of pending orders. The request must hold at least one order, and each order
 * gets the caller's user id. The whole list and the IsClearTable flag then go to
 * PendingOrderService in a single call before the callback runs.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 挂单确认操作
    /// </summary>
    internal class ConfirmPendingOrderAction : IAction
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
            ConfirmPendingOrderRequestModel request = actionItem.GetActionData<ConfirmPendingOrderRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.Orders == null || request.Orders.Count == 0)
            {
                return ActionResponse.Fail("请求参数\"Orders\"无效！");
            }
            // Stamping must come before the service call, since the service receives these same
            // order objects.
            foreach (var order in request.Orders)
            {
                order.UserId = userId;
            }
            PendingOrderService service = new PendingOrderService();
            service.ConfirmPendingOrders(request.Orders, request.IsClearTable);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
