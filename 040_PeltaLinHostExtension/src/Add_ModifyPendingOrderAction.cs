/*
 * Adds or edits a pending order depending on the incoming code: 2001 adds, and any other code
 * routed here modifies. Before writing, the order and each item receive the caller's user id. A
 * self-service order whose source number already exists may be cancelled instead of written.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 添加和修改挂单操作
    /// </summary>
    internal class Add_ModifyPendingOrderAction : IAction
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
            AddPendingOrderRequestModel request = actionItem.GetActionData<AddPendingOrderRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.Order == null)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }
            if (request.OrderItems == null || request.OrderItems.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
            }
            request.Order.UserId = userId;
            foreach (var item in request.OrderItems)
            {
                item.UserId = userId;
            }
            PendingOrderService service = new PendingOrderService();
            // A self-service order with a source number is looked up first, so one ticket is not
            // hung on two terminals.
            if (request.Order.SourceType == PendingOrderSourceType.SelfServiceOrder && !string.IsNullOrEmpty(request.Order.SourceNumber))
            {
                var pendingOrder = service.GetPendingOrderBySourceNumber(request.Order.SourceNumber);
                if (pendingOrder != null)
                {
                    // Incoming Paid with stored Paid cancels silently with an empty message.
                    // Incoming Paid with stored not Paid falls through and writes. Any incoming
                    // state other than Paid is cancelled with the already-hung message.
                    if (request.Order.State == PendingOrderState.Paid)
                    {
                        if (pendingOrder.State == PendingOrderState.Paid)
                            return ActionResponse.Cancel("");
                    }
                    else
                        return ActionResponse.Cancel("该自助单已在其它分机挂单！");
                }
            }

            // Payments travel with the order in both branches.
            if (actionItem.ActionType == 2001)
            {
                service.Add(request.Order, request.OrderItems, request.Payments);
            }
            else
            {
                service.Modify(request.Order, request.OrderItems, request.Payments);
            }
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
