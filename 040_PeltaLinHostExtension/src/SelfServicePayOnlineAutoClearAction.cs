/*
 * Clears a table's pending order automatically after an online payment. The request names the
 * table status and pending order by uid and row version, and all four must be non-zero. Under a
 * table lock built from those values, it computes stock release details and asks
 * PendingOrderService to clear. It then attaches the release details, logs the operation and
 * returns the result.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension
{
    internal partial class SelfServicePayOnlineAutoClearAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");
            var req = actionItem.GetActionData<TableRowModel>();
            if (req == null) return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            // Zero counts as missing for each of these ids and versions.
            if (req.TableStatusUid == 0) return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            if (req.TableStatusRowVersion == 0) return ActionResponse.Fail("请求参数\"TableStatusRowVersion\"无效！");
            if (req.PendingOrderUid == 0) return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！");
            if (req.PendingOrderRowVersion == 0) return ActionResponse.Fail("请求参数\"PendingOrderRowVersion\"无效！");
            var meta = this.buildMeta(token, actionItem, req);
            ActionResponse errResp;
            var lockset = new TableJoinLockset(userId);
            // A lock failure returns its response before any stock or order work is done.
            if (lockset.TryLock(meta, out errResp) == false) return errResp;
            try
            {
                var service = new InventoryLockCaculateServices();
                // Release details are computed before clearing and are only returned when
                // AutoClear succeeds.
                service.SetProductStockReleaseDetails(userId, req, out var prods);

                string msg;
                ChangeTableStatusAndPendingOrderSimpleDto data;
                var svr = new PendingOrderService();
                // On failure the service's message is passed back unchanged, even when it is
                // empty.
                if (svr.AutoClear(userId, actionItem.FromDeviceId, req, out msg, out data) == false) return ActionResponse.Abort(msg);
                data.ProductStockOccupationDetails = prods;

                var dtSvr = new TableOptLogService();
                dtSvr.autoClearOptLog(token, actionItem, data);
                return ActionResponse.Success((int)RetCode.UpdateSuccess, data); // 6004
            }
            finally
            {
                // Runs on every exit after the lock is taken, including exceptions.
                lockset.ReleaseLock();
            }
        }
        /// <summary>
        /// Copies the four validated values, so the lock is keyed on exactly the versions the
        /// client sent.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, TableRowModel actionData)
        {
            return new PendingOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                TableStatusUid = actionData.TableStatusUid,
                TableStatusRowVersion = actionData.TableStatusRowVersion,
                PendingOrderUid = actionData.PendingOrderUid,
                PendingOrderRowVersion = actionData.PendingOrderRowVersion,
            };
        }
    }
}
