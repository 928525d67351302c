/*
 * Takes the order-edit lock on each requested table and records it in HostMetadata. After checking
 * that lock data, cashier uid and cashier name are present, it builds one meta per table. It calls
 * RemoveElement and then TryLock on the TableJoinLockset with those metas. Once locked,
 * CheckReadLock yields the callback data that is returned, and LockHostMetaPers writes the records
 * with lock type 1. OrderEditUnLockAction removes records of the same type. The lock set's own
 * lock is released in finally.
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
    /// 订单编辑页面加锁
    /// 主机会根据参数提供的桌台在宿主中进行锁住
    /// 并且在锁成功后添加一条订单编辑锁的记录在HostMetadata表里
    /// </summary>
    internal class OrderEditLockAction : IAction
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

            TableJoinLockset tableLockset = new TableJoinLockset(userId);
            // Called with the same metas immediately before TryLock; OrderPayLockAction uses the
            // same sequence.
            tableLockset.RemoveElement(lockMetas);
            if (!tableLockset.TryLock(lockMetas, out response))
            {
                return response;
            }

            try
            {
                string orderCallBackData;
                HostMetadataService metaService = new HostMetadataService();

                // Only the out string of CheckReadLock is used here; it becomes the success
                // payload.
                tableLockset.CheckReadLock(lockMetas, out orderCallBackData);
                // 订单编辑加锁后放入HostMetaData表，LockType = 1 标识为订单编辑锁
                tableLockset.LockHostMetaPers(lockMetas, 1);

                return ActionResponse.Success(orderCallBackData);
            }
            finally
            {
                // Releases the lock set once the HostMetadata record has been written. That record
                // is removed later by OrderEditUnLockAction.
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
