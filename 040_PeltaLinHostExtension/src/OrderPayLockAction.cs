/*
 * Takes the order-pay lock on each requested table and records it in HostMetadata. It validates
 * lock data, cashier uid and cashier name, then builds one meta per table. Before locking, it
 * rejects the request if VersionLimitService reports a limit for the meta list. It then runs
 * RemoveElement and TryLock on the TableJoinLockset. Once locked, LockHostMetaPers writes records
 * of lock type 0 and the response is success with null data. The lock set is released in finally.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 订单支付加锁
    /// 主机会根据参数提供的桌台在宿主中进行锁住
    /// 并且在锁成功后添加一条订单支付锁的记录在HostMetadata表里
    /// </summary>
    internal class OrderPayLockAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            TableLockRequestModel requestModel = actionItem.GetActionData<TableLockRequestModel>();

            if (requestModel == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (requestModel.LockData.Count == 0)
            {
                return ActionResponse.Fail("请求参数\"LockData\"无效！");
            }
            else if (requestModel.CashierUid == 0)
            {
                return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            }
            else if (String.IsNullOrEmpty(requestModel.CashierName))
            {
                return ActionResponse.Fail("请求参数\"CashierName\"无效！");
            }

            var lockMetas = buildMetas(token, actionItem, requestModel);

            ActionResponse response;
            VersionLimitService versionLimitService = new VersionLimitService();
            // The version limit check covers the whole meta list and runs before any lock is
            // taken.
            if (versionLimitService.isVersionLimit(token, actionItem.ActionType, lockMetas, out response))
            {
                return response;
            }

            TableJoinLockset tableLockset = new TableJoinLockset(userId);
            // Uses the same RemoveElement-then-TryLock sequence on the same metas as
            // OrderEditLockAction.
            tableLockset.RemoveElement(lockMetas);
            if (!tableLockset.TryLock(lockMetas, out response))
            {
                return response;
            }

            try
            {
                // 放入HostMetaData表
                tableLockset.LockHostMetaPers(lockMetas, 0);

                return ActionResponse.Success(null);
            }
            finally
            {
                // Runs on every exit after TryLock succeeds, including exceptions from the
                // HostMetadata write.
                tableLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// Each meta carries the table uid, table status uid and row version along with the cashier
        /// and caller details.
        /// </summary>
        private List<PendingOrderMeta> buildMetas(AsyncUserToken token,
            ActionItem actionItem, TableLockRequestModel actionData)
        {
            List<PendingOrderMeta> metas = new List<PendingOrderMeta>();

            foreach (TableRowModel lockData in actionData.LockData)
            {
                PendingOrderMeta meta = new PendingOrderMeta()
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,
                    ActionType = actionItem.ActionType,
                    CashierName = actionData.CashierName,
                    CashierUid = actionData.CashierUid,
                    TableUid = lockData.TableUid,
                    TableStatusUid = lockData.TableStatusUid,
                    TableStatusRowVersion = lockData.TableStatusRowVersion
                };
                metas.Add(meta);
            }

            return metas;
        }
    }
}
