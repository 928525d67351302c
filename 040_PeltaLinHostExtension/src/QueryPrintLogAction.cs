/*
 * Handles a print history query. It reads the request model and fails if it is absent, then stamps
 * user, device and sequence. It returns whatever the default PrintReceiptService instance answers
 * from GetPrintHistorys. No lock is taken and no log is written.
 */
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 请求打印记录
    /// </summary>
    class QueryPrintLogAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            var actionData = actionItem.GetActionData<QueryPrintLogRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            actionData.UserId = userId;
            actionData.FromDeviceId = actionItem.FromDeviceId;
            actionData.Sequence = actionItem.Sequence;

            return PrintReceiptService.GetInstance(PrintServiceType.Default).GetPrintHistorys(actionData);
        }
    }
}
