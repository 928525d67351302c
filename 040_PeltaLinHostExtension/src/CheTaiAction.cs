/*
 * Clears a table. After confirming the request carries a non-zero table status uid, it asks
 * TableStatusService to remove that status record on behalf of the user. It then notifies the
 * callback and reports success.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 撤台操作
    /// </summary>
    internal class CheTaiAction : IAction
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
            CheTaiRequestModel request = actionItem.GetActionData<CheTaiRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            // Zero is treated as missing. MarkNo is forwarded as received, without its own check.
            if (request.TableStatusUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }
            TableStatusService service = new TableStatusService();
            service.RemoveByUid(userId, request.TableStatusUid, request.MarkNo);
            if (callBack != null)
            {
                callBack(request);
            }
            return ActionResponse.Success();
        }

        #endregion
    }
}
