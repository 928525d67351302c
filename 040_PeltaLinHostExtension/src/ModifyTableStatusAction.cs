/*
 * Saves a table status. Once the request decodes, its Status is handed to TableStatusService.Add,
 * then the callback receives the request and success is returned.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 修改桌台状态操作
    /// </summary>
    internal class ModifyTableStatusAction : IAction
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
            ModifyTableStatusRequestModel request = actionItem.GetActionData<ModifyTableStatusRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            TableStatusService service = new TableStatusService();
            // No field is checked here, so a null Status is passed to the service unchanged.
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
