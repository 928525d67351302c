/*
 * Looks up the pending order for a table status record. The request must carry a nonzero
 * TableStatusUid, and PendingOrderService returns the extended order for that uid and the calling
 * user. The callback receives the request model, and the result is serialized as JSON into the
 * success message.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 查询挂单
    /// </summary>
    class QueryPendingOrderAction : IAction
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
            QueryPendingOrderRequestModel model = actionItem.GetActionData<QueryPendingOrderRequestModel>();
            if (model == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            // A field missing from the request deserializes to zero, so zero is refused before any
            // lookup.
            if (model.TableStatusUid == 0)
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            PendingOrderService pending = new PendingOrderService();
            var temp = pending.GetOrderExtendByTableStatusUid(userId, model.TableStatusUid);
            if (callBack != null)
                callBack(model);
            return ActionResponse.Success(msg: JsonHelper.ToJson(temp));
        }
    }
}
