/*
 * Handles the open-reservation-order request. It checks the payload and stamps the acting user
 * onto every usable pending order and its items. It then hands the table statuses and orders to
 * PendingOrderService in one call. The callback receives the request only after the service
 * returns, and success is reported once no check fails.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 开预订单操作
    /// </summary>
    internal class AddPendingOrderByAppointmentAction : IAction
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
            AddPendingOrderByAppointmentRequestModel request = actionItem.GetActionData<AddPendingOrderByAppointmentRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            // Table statuses are mandatory. The pending orders list may be null or empty, and is
            // then passed on as is.
            if (request.TableStatuses == null || request.TableStatuses.Count == 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatuses\"无效！");
            }
            if (request.PendingOrderExtends != null && request.PendingOrderExtends.Count > 0)
            {
                foreach (var pendingOrderExtend in request.PendingOrderExtends)
                {
                    // Entries with no order or no items are skipped only for user stamping; they
                    // stay in the list given to the service.
                    if (pendingOrderExtend.Order == null || pendingOrderExtend.Items == null || pendingOrderExtend.Items.Count() == 0)
                    {
                        continue;
                    }
                    pendingOrderExtend.Order.UserId = userId;
                    foreach (var pendingOrderItem in pendingOrderExtend.Items)
                    {
                        pendingOrderItem.UserId = userId;
                    }
                }
            }
            PendingOrderService service = new PendingOrderService();
            service.AddPendingOrderByAppointment(request.TableStatuses, request.PendingOrderExtends);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
