/*
 * Echoes a stock request back to the caller without querying anything: once the action item and
 * its data are present, it hands the parsed model to the callback and returns it serialized as
 * JSON in the success message.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Unlike ProductStockAction, this makes no ProductUids or OrderSn checks, so any parsable
    /// request passes.
    /// </summary>
    public class ProductStockRefreshAction : IAction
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
            if (actionItem == null)
                return ActionResponse.Fail("请求参数无效！");
            ProductStockRequestModel model = actionItem.GetActionData<ProductStockRequestModel>();
            if (model == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (callBack != null)
                callBack(model);

            return ActionResponse.Success(msg: JsonHelper.ToJson(model));
        }
    }
}
