/*
 * Handles a batch table-status update. It validates the payload and builds one lock meta per table
 * status, carrying the status uid and row version. It then takes the table locks and stamps each
 * status with the sending device. Next it saves the statuses through
 * TableStatusService.BatchUpdate. On success it writes an operation log, pushes the resulting dto
 * to the mini-app and returns it. Validation and meta building run before locking, so a rejected
 * request never touches the lock set. Once TryLock succeeds, the finally block releases the locks
 * on every path, including the failed-update return.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    internal partial class BatchModifyTableStatusAction : IAction
    {
        public Communication.Entity.ActionResponse Execute(Communication.AsyncUserToken token
            , int userId, Communication.Common.ActionItem actionItem)
        {
            // A null action item is rejected here, before GetActionData is called on it.
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            BatchModifyTableStatusRequestModel actionData = actionItem.GetActionData<BatchModifyTableStatusRequestModel>();
            // checkActionData returns null when the payload passes and a ready failure response
            // otherwise, so any non-null value ends the request as-is.
            ActionResponse response = checkActionData(actionData);

            if (response != null)
            {
                return response;
            }

            List<TableStatusMeta> lockMetas = buildMetas(token, actionItem, actionData);
            TableJoinLockset tableLockset = new TableJoinLockset(userId);

            // When locking fails, TryLock supplies the response to return. Nothing was locked, so
            // no release is needed on this path.
            if (!tableLockset.TryLock(lockMetas, out response))
            {
                return response;
            }

            try
            {
                // Every status gets its UpdatedBy set to the sending device id. This happens after
                // locking but before the batch save reads the statuses.
                initActionData(userId, actionItem, actionData);

                ChangeTableStatusAndPendingOrderSimpleDto dto;
                TableStatusService tableService = new TableStatusService();

                // If BatchUpdate returns false, the request ends with code 300 and no log or
                // mini-app push; the finally block still releases the locks.
                if (!tableService.BatchUpdate(userId, actionData.Statuses, out dto))
                {
                    return ActionResponse.Create(300, "更新桌台失败", false);
                }

                TableOptLogService optLogService = new TableOptLogService();

                // The log and the mini-app push both use the dto produced by BatchUpdate, so they
                // reflect the saved state rather than the request.
                optLogService.batchModifyTableStatusOptLog(token, actionItem, dto);
                RestaurantTableService restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(dto, userId);

                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);
            }
            finally
            {
                // Runs on every exit after a successful TryLock, including the code-300 failure
                // and any exception from the update, log or push.
                tableLockset.ReleaseLock();
            }
        }

        private void initActionData(int userId, ActionItem actionItem, BatchModifyTableStatusRequestModel actionData)
        {
            foreach (TableStatus status in actionData.Statuses)
            {
                status.UpdatedBy = actionItem.FromDeviceId;
            }
        }

        /// <summary>
        /// Returns null when the payload is usable. Otherwise it returns a failure naming the first
        /// bad field: a null ActionData is reported before an empty Statuses list.
        /// </summary>
        private ActionResponse checkActionData(BatchModifyTableStatusRequestModel actionData)
        {
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (!actionData.Statuses.Any())
            {
                return ActionResponse.Fail("请求参数\"Statuses\"无效！");
            }

            return null;
        }

        /// <summary>
        /// Builds one meta per status, in request order, so two statuses yield two metas. Each meta
        /// pairs the status uid and row version with the caller's device, session and action type.
        /// </summary>
        private List<TableStatusMeta> buildMetas(AsyncUserToken token, ActionItem actionItem
            , BatchModifyTableStatusRequestModel actionData)
        {
            List<TableStatusMeta> metas = new List<TableStatusMeta>();

            foreach (TableStatus status in actionData.Statuses)
            {
                TableStatusMeta meta = new TableStatusMeta()
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,
                    ActionType = actionItem.ActionType,
                    TableStatusUid = status.Uid,
                    TableStatusRowVersion = status.RowVersion
                };

                metas.Add(meta);
            }

            return metas;
        }
    }
}
