/*
 * Cancels a table mark for the requesting device. It validates the request, then asks
 * TableStatusService.CancelMarkNo to undo the mark named by MarkNo. It writes an operation log
 * from the resulting DTO and returns that DTO with code 6004. A validation or service failure
 * returns a Fail response before anything is logged.
 */
using PeltaLin.HostExtension.Communication.Common;
using Newtonsoft.Json;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    partial class CancelLorroDorAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<CancelLorroDorRequestModel>();

            var result = checkActionData(actionData);
            if (result != null) return result;

            var tableStatusService = new TableStatusService();
            ChangeTableStatusAndPendingOrderSimpleDto simpleDto;
            // simpleDto is only usable when CancelMarkNo returns true; on false nothing is logged.
            if (!tableStatusService.CancelMarkNo(userId, actionItem.FromDeviceId, actionData.MarkNo, out simpleDto))
            {
                return ActionResponse.Fail("取消联台失败");
            }

            var tableOptLogService = new TableOptLogService();

            //日志
            tableOptLogService.cancelLorroDorOptLog(token, actionItem, simpleDto);


            return ActionResponse.Success(6004, simpleDto);
        }

        /// <summary>
        /// Returns null when the request is usable, otherwise the first failure found; a missing or
        /// empty MarkNo is rejected.
        /// </summary>
        private ActionResponse checkActionData(CancelLorroDorRequestModel actionData)
        {
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (string.IsNullOrEmpty(actionData.MarkNo))
            {
                return ActionResponse.Fail("请求参数\"MarkNo\"无效！");
            }

            return null;
        }
    }
}
