/*
 * Releases order-edit locks. It validates the request and builds one meta per LockData entry. It
 * then asks TableJoinLockset.UnlockHostMetaPers to drop records of lock type 1, passing the
 * request's IsForceUnlock flag. No TryLock or ReleaseLock pair is involved. Once validation
 * passes, the response is success with null data regardless of what the unlock did.
 */
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.DataServices;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 订单编辑页面解锁
    /// </summary>
    public class OrderEditUnLockAction : IAction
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

            var lockMetas = buildMetas(token, actionItem, requestModel);

            TableJoinLockset tableLockset = new TableJoinLockset(userId);
            // Type 1 matches what OrderEditLockAction writes; pay locks use type 0 and are left
            // alone.
            tableLockset.UnlockHostMetaPers(lockMetas, 1, requestModel.IsForceUnlock);

            return ActionResponse.Success(null);
        }

        /// <summary>
        /// These metas carry table and table status uids but no row version.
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
                    TableStatusUid = lockData.TableStatusUid
                };
                metas.Add(meta);
            }

            return metas;
        }
    }
}
