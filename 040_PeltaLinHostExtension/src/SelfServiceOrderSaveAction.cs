/*
 * Turns the self-service ordering feature on or off through HostSettingService, choosing by action
 * type. OpenSelfServiceOrder opens it and passes ForceEnable, and any other code routed here
 * closes it. Only the open path can stop with Abort, because the close call's result is not
 * checked. On both paths the service's message is logged and the resulting dto is sent back with
 * the sync code.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 开启/关闭 手机自助点单
    /// </summary>
    internal class SelfServiceOrderSaveAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<SelfServiceOrderSaveRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            string msg;
            ChangeTableStatusAndPendingOrderSimpleDto dto;
            var hostSettingService = new HostSettingService();
            if (actionItem.ActionType == ActionCodes.OpenSelfServiceOrder)
            {
                if (!hostSettingService.OpenSelfServiceOrder(userId, actionItem.FromDeviceId, actionData.ForceEnable, out msg, out dto))
                {
                    return ActionResponse.Abort(msg);
                }
            }
            else
            {
                // msg and dto are used afterwards whatever this call returns.
                hostSettingService.CloseSelfServiceOrder(userId, actionItem.FromDeviceId, out msg, out dto);
            }

            var hostSettingOpLogService = new TableOptLogService();
            hostSettingOpLogService.OpenSelfServiceOrder(token, actionItem, msg);

            return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);
        }
    }
}
