/*
 * Handles an online payment for a table's pending order. After validating the request, it stamps
 * the order with the cashier and device and takes a table lock keyed by the table status and
 * pending order uids and row versions. It then computes product stock occupation and asks
 * PendingOrderService to pay. On success it attaches the stock details, writes an operation log
 * and returns the data; once taken, the lock is released on every exit.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;
using System.Linq;

namespace PeltaLin.HostExtension
{
    internal partial class SelfServicePayOnlineAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");
            var req = actionItem.GetActionData<PaidPendingOrderRequestModel>();
            if (req == null) return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (req.TableStatus == null) return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
            if (req.Order == null) return ActionResponse.Fail("请求参数\"Order\"无效！");

            IProductStockOccupateableWithPendingOrder request = req;
            var order = request.Order;

            // 设置挂单相关人员信息
            order.OptCashierUid = actionItem.CashierUid;
            order.UpdatedBy = actionItem.FromDeviceId;

            var meta = this.buildMeta(token, actionItem, req);
            ActionResponse errResp;
            var lockset = new TableJoinLockset(userId);
            // A failed lock returns the lockset's own response, and nothing has been changed yet.
            if (lockset.TryLock(meta, out errResp) == false) return errResp;
            try
            {
                var service = new InventoryLockCaculateServices();
                // Occupation is computed before paying; if PayOnline fails, these details are
                // dropped and not returned.
                service.SetProductStockOccupationDetails(userId, req, out var prods, (short)ProductStockOccupateableMode.SpecSuit);

                string msg;
                ChangeTableStatusAndPendingOrderSimpleDto data;
                var svr = new PendingOrderService();
                if (svr.PayOnline(req.TableStatus, order, req.Payments.ToDomainRecords(), out msg, out data) == false)
                {
                    // An empty failure message is replaced with a generic notice that another
                    // device is editing the table before the action aborts.
                    if (string.IsNullOrEmpty(msg)) msg = "已有其他分机编辑该桌台订单，请确认后重新操作！";
                    return ActionResponse.Abort(msg);
                }
                data.ProductStockOccupationDetails = prods;

                var dtSvr = new TableOptLogService();
                dtSvr.payOnlineOptLog(token, actionItem, data);
                return ActionResponse.Success((int)RetCode.UpdateSuccess, data); // 6004
            }
            finally
            {
                lockset.ReleaseLock();
            }
        }
        /// <summary>
        /// Needs TableStatus and Order to be non-null, which Execute checks before calling it.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, PaidPendingOrderRequestModel actionData)
        {
            // The pending order row version is read through the
            // IProductStockOccupateableWithPendingOrder view, the same view Execute uses to get
            // the order.
            return new PendingOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                TableStatusUid = actionData.TableStatus.Uid,
                TableStatusRowVersion = actionData.TableStatus.RowVersion,
                PendingOrderUid = actionData.Order.Uid,
                PendingOrderRowVersion = ((IProductStockOccupateableWithPendingOrder)actionData).Order.RowVersion,
            };
        }
    }
}
