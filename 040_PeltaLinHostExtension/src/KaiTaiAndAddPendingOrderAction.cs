/*
 * Opens a table and hangs its pending order in one step. The nested table request is validated the
 * same way KaiTaiAction validates it. The nested order request is validated like
 * Add_ModifyPendingOrderAction, but must also have a non-zero order uid. After stamping the
 * caller's user id on the order and items, the action rejects a self-service ticket that is
 * already stored. It then passes the status, order and items to a single PendingOrderService call.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 开台并添加挂单操作
    /// </summary>
    internal class KaiTaiAndAddPendingOrderAction : IAction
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
            KaiTaiAndAddPendingOrderRequestModel request = actionItem.GetActionData<KaiTaiAndAddPendingOrderRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            // Each nested model is checked before its fields are read, so a missing part gives a
            // specific failure message rather than a null dereference.
            if (request.KaiTaiRequestModel == null)
            {
                return ActionResponse.Fail("请求参数\"KaiTaiRequestModel\"无效！");
            }
            if (request.KaiTaiRequestModel.RegionUid == 0)
            {
                return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
            }
            if (request.KaiTaiRequestModel.TableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            }
            if (request.KaiTaiRequestModel.CashierUid == 0)
            {
                return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            }
            if (request.KaiTaiRequestModel.Uid == 0)
            {
                return ActionResponse.Fail("请求参数\"Uid\"无效！");
            }
            if (request.KaiTaiRequestModel.Status == null)
            {
                return ActionResponse.Fail("请求参数\"Status\"无效！");
            }
            if (request.AddPendingOrderRequestModel == null)
            {
                return ActionResponse.Fail("请求参数\"AddPendingOrderRequestModel\"无效！");
            }
            // A null order and an order with uid 0 produce the same Order failure.
            if (request.AddPendingOrderRequestModel.Order == null || request.AddPendingOrderRequestModel.Order.Uid == 0)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }
            if (request.AddPendingOrderRequestModel.OrderItems == null || request.AddPendingOrderRequestModel.OrderItems.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
            }
            request.AddPendingOrderRequestModel.Order.UserId = userId;
            foreach (var item in request.AddPendingOrderRequestModel.OrderItems)
            {
                item.UserId = userId;
            }
            PendingOrderService service = new PendingOrderService();
            // Unlike the add/edit action, any stored record with the same source number cancels
            // here, whatever the payment state of either order. For example, a paid self-service
            // ticket that is already stored still returns the already-hung message.
            if (request.AddPendingOrderRequestModel.Order.SourceType == PendingOrderSourceType.SelfServiceOrder && !string.IsNullOrEmpty(request.AddPendingOrderRequestModel.Order.SourceNumber))
            {
                var pendingOrder = service.GetPendingOrderBySourceNumber(request.AddPendingOrderRequestModel.Order.SourceNumber);
                if (pendingOrder != null)
                {
                    return ActionResponse.Cancel("该自助单已在其它分机挂单！");
                }

            }
            // Only Status, the order and its items reach the service. The nested table request's
            // uid fields serve only the checks above.
            service.KaiTaiAndAddPendingOrder(request.KaiTaiRequestModel.Status, request.AddPendingOrderRequestModel.Order, request.AddPendingOrderRequestModel.OrderItems);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
