/*
 * Deletes one pending order. The request must contain an order, which is stamped with the caller's
 * user id and passed to PendingOrderService. The callback then receives the request and success is
 * returned.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 删除单据操作
    /// </summary>
    internal class DeletePendingOrderAction : IAction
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
            DeletePendingOrderRequestModel request = actionItem.GetActionData<DeletePendingOrderRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.Order == null)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }
            // The order object itself is changed, so the callback also sees the stamped user id
            // through the request.
            request.Order.UserId = userId;
            PendingOrderService service = new PendingOrderService();
            service.DeletePendingOrder(request.Order);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
