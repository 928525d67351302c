/*
 * Opens a table. It requires non-zero region, table, cashier and record uids plus a status object.
 * It then stores that status through TableStatusService.Add and notifies the callback.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 开台操作
    /// </summary>
    internal class KaiTaiAction : IAction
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
            KaiTaiRequestModel request = actionItem.GetActionData<KaiTaiRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.RegionUid == 0)
            {
                return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
            }
            if (request.TableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            }
            if (request.CashierUid == 0)
            {
                return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            }
            // These uid checks only gate the call; of the request fields, only Status is passed to
            // the service.
            if (request.Uid == 0)
            {
                return ActionResponse.Fail("请求参数\"Uid\"无效！");
            }
            if (request.Status == null)
            {
                return ActionResponse.Fail("请求参数\"Status\"无效！");
            }
            TableStatusService service = new TableStatusService();
            // ModifyTableStatusAction calls this same Add method, but without these checks.
            service.Add(request.Status);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
