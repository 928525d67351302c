/*
 * Reports whether a table is held by an order edit lock, for use when the table has no order yet.
 * The request's lock must name a nonzero TableUid, and the shared OrderEditLockService singleton
 * is searched by that uid. When a lock is found, a notice is built naming the device and the staff
 * job number, or the staff name and job number when no device name is stored. The response model
 * is serialized to JSON in the success message, and IsLock stays at its default when no lock
 * matches.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using System;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 检查空台是否被编辑锁定
    /// </summary>
    public class CheckOrderEditLockForEmptyTableAction : IAction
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
            OrderEditLockRequestModel model = actionItem.GetActionData<OrderEditLockRequestModel>();
            if (model == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (model.OrderEditLock == null)
                return ActionResponse.Fail("请求参数\"OrderEditLock\"无效！");
            if (model.OrderEditLock.TableUid == 0)
                return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            OrderEditLockResponseModel orderEditLockResponseModel = new OrderEditLockResponseModel();
            OrderEditLock orderEditLock;
            // Matches on TableUid only, not on the pending order, so any lock held on this table
            // counts.
            var isLock = Services.OrderEditLockService.Current.CheckItem(model.OrderEditLock.TableUid, out orderEditLock);
            if (isLock)
            {
                // Fallback text that is kept when the lock entry itself comes back null.
                string checkMsg = $"此台正在点单";
                if (orderEditLock != null)
                {
                    if (!string.IsNullOrEmpty(orderEditLock.DeviceName))
                    {
                        checkMsg = $"此台正在被【{orderEditLock.DeviceName}】登陆的员工【{orderEditLock.CashierJobNumber}】进行点单";
                    }
                    else
                    {
                        checkMsg = $"此台正在被员工【{orderEditLock.CashierName} {orderEditLock.CashierJobNumber}】进行点单";
                    }
                }
                orderEditLockResponseModel.IsLock = true;
                orderEditLockResponseModel.NoticeMsg = checkMsg;
            }
            if (callBack != null)
                callBack(model);

            return ActionResponse.Success(msg: JsonHelper.ToJson(orderEditLockResponseModel));
        }
    }
}
