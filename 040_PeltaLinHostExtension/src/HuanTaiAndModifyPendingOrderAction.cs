/*
 * Changes the table and edits the pending order together. The request needs the previous table and
 * a new order bundle holding an order and at least one item. The order and items are stamped with
 * the caller's user id before PendingOrderService applies both changes in one call, after which
 * the callback runs.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 换台并编辑挂单操作
    /// </summary>
    internal class HuanTaiAndModifyPendingOrderAction : IAction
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
            HuanTaiAndModifyPendingOrderRequestModel request = actionItem.GetActionData<HuanTaiAndModifyPendingOrderRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.PreTable == null)
            {
                return ActionResponse.Fail("请求参数\"PreTable\"无效！");
            }
            if (request.NewPendingOrderExtend == null)
            {
                return ActionResponse.Fail("请求参数\"NewPendingOrderExtend\"无效！");
            }
            if (request.NewPendingOrderExtend.Order == null)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }
            // Any() stops at the first item instead of counting them all. An empty item list is
            // rejected just like a null one.
            if (request.NewPendingOrderExtend.Items == null || !request.NewPendingOrderExtend.Items.Any())
            {
                return ActionResponse.Fail("请求参数\"Items\"无效！");
            }
            request.NewPendingOrderExtend.Order.UserId = userId;
            foreach (var item in request.NewPendingOrderExtend.Items)
            {
                item.UserId = userId;
            }
            PendingOrderService service = new PendingOrderService();
            // The old table and the new order go to one service method, so this action does not
            // itself order the table change and the edit.
            service.HuanTaiAndModifyPendingOrder(request.PreTable, request.NewPendingOrderExtend);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
