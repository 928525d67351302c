/*
 * Releases the lock held on a table status. Both branches require a positive TableStatusUid. For
 * UnlockTableStatus it opens a host connection, reads the lock uid for that table status, and
 * deletes the lock rows for it. The deleted uid is returned in DeleteTableStatusLockUids with the
 * sync code. For any other action type handled here it only writes the operation log and returns
 * an empty success.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.Persistence;
using System.Collections.Generic;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 解锁点菜中的桌台
    /// </summary>
    internal class UnlockTableStatusAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<LockTableStatusRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // Zero and negative uids are rejected before either branch runs.
            if (actionData.TableStatusUid <= 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }

            var resp = new ChangeTableStatusAndPendingOrderSimpleDto();
            if (actionItem.ActionType == ActionCodes.UnlockTableStatus)
            {
                var tableStatusLockService = new TableStatusLockService();
                // The connection is disposed after the read and delete, before the log is written.
                using (var conn = tableStatusLockService.CreateHostConn(userId))
                {
                    // The uid is read before removal so the response can report which lock was
                    // deleted.
                    var lockUid = tableStatusLockService.GetUid(conn, userId, actionData.TableStatusUid);
                    tableStatusLockService.RemoveByTableStatusUid(conn, userId, actionData.TableStatusUid);

                    resp.DeleteTableStatusLockUids = new List<long>() { lockUid };
                }

                var releateTableOpLogService = new TableOptLogService();
                releateTableOpLogService.unlockTableStatusOptLog(token, actionItem, actionData.TableUid, actionData.TableStatusUid);

                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, resp); 
            }
            else
            {

                var releateTableOpLogService = new TableOptLogService();
                releateTableOpLogService.unlockTableStatusOptLog(token, actionItem, actionData.TableUid, actionData.TableStatusUid);

                return ActionResponse.Success(null);
            }

            
        }        
    }
}
