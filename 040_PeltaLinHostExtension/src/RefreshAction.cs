/*
 * Relays a refresh notice: the decoded request goes straight to the callback, with no service
 * call.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 刷新操作
    /// </summary>
    internal class RefreshAction : IAction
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
            // No check runs on actionItem or on the decoded data. Whatever GetActionData returns
            // is handed on, and success is always reported.
            RefreshRequestModel request = actionItem.GetActionData<RefreshRequestModel>();
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
