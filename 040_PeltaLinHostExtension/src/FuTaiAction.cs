/*
 * Handles a FuTai request for one group. After GroupUid is checked to be non-zero,
 * TableStatusService.Futai does the work and yields a dto. The operation is then logged, the dto
 * is passed to UpdateToMinAppBySimpleDto when it is not null, and the dto is returned with the
 * sync code. Unlike the order actions, no TableJoinLockset is taken here.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 复台
    /// </summary>
    internal partial class FuTaiAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<FuTaiRequestModel>();
            var resp = checkActionData(actionData);
            if (resp != null)
            {
                return resp;
            }

            ChangeTableStatusAndPendingOrderSimpleDto dto;

            var tableStatusService = new TableStatusService();

            // A failed restore is reported to the device and is not logged.
            if (!tableStatusService.Futai(userId, actionData.GroupUid, actionItem.FromDeviceId, out dto))
            {
                return ActionResponse.Fail("复台失败！");
            }

            var releateTableOpLogService = new TableOptLogService(); 
            releateTableOpLogService.fuTaiOptLog(token, actionItem, dto);

            // The log call has already received dto before this check, so a null dto is still
            // logged. Only the update is skipped.
            if (dto != null)
            {
                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(dto, userId);
            }

            return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);
        }

        private ActionResponse checkActionData(FuTaiRequestModel actionData)
        {
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // Zero counts as unset. Any non-zero GroupUid, including a negative one, passes this
            // check.
            if (actionData.GroupUid == 0)
            {
                return ActionResponse.Fail("请求参数\"GroupUid\"无效！");
            }

            return null;
        }
    }
}
