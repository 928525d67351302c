/*
 * Places an edit lock on one table status for the requesting device. Execute validates
 * TableStatusUid and builds a TableStatusLock with a fresh Uid. Within one host connection it
 * rejects the request if a lock already exists for that table status, and otherwise adds the new
 * lock. After the connection is disposed, the lock is logged and returned in the DTO with code
 * 6004.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.HostExtension
{
    class LockTableStatusAction : IAction
    {
        public ActionResponse Execute(int userId, Communication.Common.ActionItem actionItem, System.Action<object> callBack = null)
        {
            Communication.AsyncUserToken token = actionItem?.Token;
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<LockTableStatusRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // Written as a negated greater-than, so zero and negative ids are both rejected;
            // TableUid is not checked.
            if (!(actionData.TableStatusUid > 0))
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }

            var lockModel = new TableStatusLock
            {
                Uid = UIdGenerator.CreateNew(),
                UserId = userId,
                TableStatusUid = actionData.TableStatusUid,
                TableUid = actionData.TableUid,
                DeviceId = actionItem.FromDeviceId,
                CashierUid = actionItem.CashierUid
            };
            var simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
             
            var tableStatusLockService = new TableStatusLockService();


            using (var connectionWrapper = tableStatusLockService.CreateHostConn(userId))
            {
                // The lookup is by table status only, so an existing lock rejects the request
                // whatever device or cashier holds it. The prepared lockModel is then discarded.
                var origianlLock= tableStatusLockService.Get(connectionWrapper, userId, actionData.TableStatusUid);
                if(origianlLock!=null)
                {
                    return ActionResponse.Fail("早已锁定，请更新数据");
                }
                // The add uses the same connection as the lookup just above it.
                tableStatusLockService.Add(connectionWrapper, lockModel, true);

                simpleDto.TableStatusLocks = new List<TableStatusLock> { lockModel };
            }

            //记录日志
            var tableOptLogService = new TableOptLogService();
            tableOptLogService.lockTableStatusOptLog(token, actionItem, lockModel);

            return ActionResponse.Success(6004, simpleDto);
        }
    }
}
