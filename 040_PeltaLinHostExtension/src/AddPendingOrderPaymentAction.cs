/*
 * Saves payments against a pending order. The payload is validated, the table status and the
 * optional order are stamped with the caller's user, cashier and device, and a lock meta is built
 * from them. The joined-table lock is taken before PendingOrderService.SavePayments runs. On
 * success a table operation log is written and the returned dto goes back with the sync code. Once
 * the lock is taken it is released in the finally block on every path, including when the service
 * refuses.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 新增(或修改)挂单支付
    /// </summary>
    internal partial class AddPendingOrderPaymentAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<AddPendingOrderPaymentRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (actionData.TableStatus == null)
            {
                return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
            }

            // LINQ Count() enumerates OrderPayments. An empty list is rejected just like null, so
            // SavePayments always receives at least one payment.
            if (actionData.OrderPayments == null || actionData.OrderPayments.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"OrderPayments\"无效！");
            }

            // TableStatus is required, but Order may be absent. Order is stamped only when it is
            // present.
            actionData.TableStatus.UpdatedBy = actionItem.FromDeviceId;

            if (actionData.Order != null)
            {
                actionData.Order.UserId = userId;
                actionData.Order.OptCashierUid = actionItem.CashierUid;
                actionData.Order.UpdatedBy = actionItem.FromDeviceId;
            }

            // Built after stamping and before locking. The meta carries the device's table status
            // uid and row version, and the order's uid and row version when an order was sent.
            var meta = buildMeta(token, actionItem, actionData);

            ActionResponse response;
            var tableJoinLockset = new TableJoinLockset(userId);
            // When the lock is refused, the method returns before entering try, so ReleaseLock is
            // never called for a lock that was not taken.
            var lockSuccess = tableJoinLockset.TryLock(meta, out response);
            if (!lockSuccess)
            {
                return response;
            }

            try
            {
                string msg;
                var pendingOrderService = new PendingOrderService();
                ChangeTableStatusAndPendingOrderSimpleDto dto;
                if (!pendingOrderService.SavePayments(actionData.TableStatus, actionData.Order, actionData.OrderPayments, out msg, out dto))
                {
                    // A service refusal returns Abort with the service's message, while input
                    // errors above return Fail. The finally block still releases the lock.
                    return ActionResponse.Abort(msg);
                }

                var releateTableOpLogService = new TableOptLogService();  
                releateTableOpLogService.addPendingOrderPayment(token, actionItem, dto);

                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);

            }
            finally
            {
                tableJoinLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// Without an Order the meta's pending order uid and row version stay at their default
        /// values.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, AddPendingOrderPaymentRequestModel actionData)
        {
            PendingOrderMeta meta = new PendingOrderMeta
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,

                ActionType = actionItem.ActionType,
              
                TableStatusUid = actionData.TableStatus.Uid,
                TableStatusRowVersion = actionData.TableStatus.RowVersion,
            };

            if (actionData.Order != null)
            {
                meta.PendingOrderUid = actionData.Order.Uid;
                meta.PendingOrderRowVersion = actionData.Order.RowVersion;
            }

            return meta;
        }
    }
}
