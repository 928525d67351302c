/*
 * Rechecks, when an order edit page reloads, whether any requested table status is locked
 * elsewhere, without taking a lock itself. It builds one meta per LockData entry and opens a
 * single host connection from a TableStatusLockset. CheckMetaNotSync then runs on each meta in
 * order until one fails. The result always comes back as a success response that is not pushed to
 * other clients. IsLock and a notice message tell the page what was found.
 */
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 订单编辑页面重新加载的时候进行锁检查
    /// </summary>
    public class CheckOrderEditLockAction : IAction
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

            ActionResponse response = null;
            // The lock set here serves only for its connection and its checks. Nothing is locked,
            // so there is no ReleaseLock call.
            TableStatusLockset tableLockset = new TableStatusLockset(userId, true);
            // The using block disposes the connection once the response has been built.
            using (ConnectionWrapper conn = tableLockset.CreateHostConn(userId))
            {
                OrderEditLockResponseModel responseModel = new OrderEditLockResponseModel();
                bool hasLock = false;
                foreach (var lockMeta in lockMetas)
                {
                    // The loop stops at the first failing meta. With three metas where the second
                    // fails, IsLock becomes true and the third is never checked.
                    bool succ = tableLockset.CheckMetaNotSync(conn, lockMeta, out response);
                    if (!succ)
                    {
                        hasLock = true;
                        break;
                    }
                }

                responseModel.IsLock = hasLock;
                // When a lock was found, this is the message from the failing check. When none was
                // found, it is whatever the last check returned, or null if that response is null.
                responseModel.NoticeMsg = response!=null?response.Message:null;
                return ActionResponse.SuccessWithoutNotifyClient<OrderEditLockResponseModel>(responseModel);
            }
        }

        /// <summary>
        /// Each meta carries the cashier name and uid plus the table status uid, but no row
        /// version.
        /// </summary>
        private List<TableStatusMeta> buildMetas(AsyncUserToken token,
            ActionItem actionItem, TableLockRequestModel actionData)
        {
            List<TableStatusMeta> metas = new List<TableStatusMeta>();

            foreach (TableRowModel lockData in actionData.LockData)
            {
                TableStatusMeta meta = new TableStatusMeta()
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,
                    ActionType = actionItem.ActionType,
                    CashierName = actionData.CashierName,
                    CashierUid = actionData.CashierUid,
                    TableStatusUid = lockData.TableStatusUid,
                };
                metas.Add(meta);
            }

            return metas;
        }
    }
}
