/*
 * Handles a common print request. The request model is rejected if absent or if it has no print
 * items. Otherwise user, device and sequence are stamped from the action item and the model is
 * handed to the shared PrintReceiptCommonService through BuildAndSend, whose response is returned
 * unchanged. BuildAndSend is public, so an already prepared model can be sent directly, and it
 * fails when the service instance has not been created.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 主机通用打印
    /// </summary>
    public class PrintReceiptCommonAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            var actionData = actionItem.GetActionData<PrintReceiptCommonRequestModel>();
            if (actionData == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            else if (actionData.PrintItems == null || actionData.PrintItems.Count == 0)
                return ActionResponse.Fail("请求参数\"PrintItems\"无效！");

            // These stamps overwrite whatever the device sent, so the service sees the caller's
            // user and the item's device and sequence.
            actionData.UserId = userId;
            actionData.FromDeviceId = actionItem.FromDeviceId;
            actionData.Sequence = actionItem.Sequence;

            return BuildAndSend(actionData);
        }

        public ActionResponse BuildAndSend(PrintReceiptCommonRequestModel actionData)
        {
            var instance = PrintReceiptCommonService.GetInstance();
            if (instance == null) return ActionResponse.Fail("主机通用打印服务未初始化");

            return instance.BuildAndSend(actionData);
        } 
    }
}
