/*
 * Gathers a table's latest host-side data for a client. After checking that the request carries a
 * nonzero userId and tableUid, it loads the table's pending orders through PendingOrderService and
 * its table status records through TableStatusService. Both are wrapped in a SyncHostData object,
 * and after the callback receives the request model, the object is returned as JSON in the success
 * message.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;
using System;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 同步主机端的最新数据(包括挂单、桌台等数据)
    /// </summary>
    class SyncHostDataAction : IAction
    {
        /// <summary>
        /// 执行业务逻辑
        /// </summary>
        /// <param name="userId">当前登录员工Uid</param>
        /// <param name="actionItem">ActionItem请求数据对象</param>
        /// <param name="callBack">回调函数</param>
        /// <param name="isClient">是否是客户端调用的</param>
        /// <returns></returns>
        public ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null)
        {
            SyncHostDataRequestModel model = actionItem.GetActionData<SyncHostDataRequestModel>();
            if (model == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (model.userId == 0)
                return ActionResponse.Fail("请求参数\"userId\"无效！");
            if (model.tableUid == 0)
                return ActionResponse.Fail("请求参数\"tableUid\"无效！");
            SyncHostData result = new SyncHostData();
            PendingOrderService pending = new PendingOrderService();
            // Both lookups pass the executing userId parameter, not model.userId, which is only
            // checked for being nonzero.
            var temp = pending.GetOrders(userId, model.tableUid);
            result.OrderExtends = temp;

            TableStatusService table = new TableStatusService();
            result.Tables = table.GetTableStatusByTableUid(userId, model.tableUid);
            if (callBack != null)
                callBack(model);
            return ActionResponse.Success(msg: JsonHelper.ToJson(result));
        }
    }
}
