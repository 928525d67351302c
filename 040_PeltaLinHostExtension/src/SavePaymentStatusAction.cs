/*
 * Saves an order's payment status. The order is required and the table status is optional. Cashier
 * and device are stamped on the order, a lock meta is built around the order, and the joined-table
 * lock is taken. PendingOrderService.SavePaymentStatus then receives the table status, order,
 * items, payments and both coupon lists. A refusal returns Abort. On success both returned dtos go
 * to the operation log, but only the first is sent back with the sync code. The lock is released
 * in finally once taken.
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
    /// 结账
    /// </summary>
    internal partial class SavePaymentStatusAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<SavePaymentStatusRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (actionData.Order == null)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }

            actionData.Order.OptCashierUid = actionItem.CashierUid;
            actionData.Order.UpdatedBy = actionItem.FromDeviceId;

            var meta = buildMeta(token, actionItem, actionData);

            ActionResponse response;
            var tableJoinLockset = new TableJoinLockset(userId);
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
                // Filled by the service's out parameter. It is passed to the log but never sent to
                // the device.
                ChangeTableStatusAndPendingOrderSimpleDto dto2 = null;
                if (!pendingOrderService.SavePaymentStatus(actionData.TableStatus, actionData.Order, actionData.OrderItems, actionData.OrderPayments, actionData.ThirdCoupons, actionData.PromotionCoupons, out msg, out dto, out dto2))
                {
                    return ActionResponse.Abort(msg);
                }

                var releateTableOpLogService = new TableOptLogService();
                releateTableOpLogService.savePaymentStatusOptLog(token, actionItem, dto, dto2);

                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);

            }
            finally
            {
                tableJoinLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// Order uid and row version are always set because Order was checked earlier. The table
        /// status fields stay at their defaults when TableStatus is absent.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SavePaymentStatusRequestModel actionData)
        {
            PendingOrderMeta meta = new PendingOrderMeta
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,

                ActionType = actionItem.ActionType,
                PendingOrderUid = actionData.Order.Uid,
                PendingOrderRowVersion = actionData.Order.RowVersion,
            };

            if (actionData.TableStatus != null)
            {
                meta.TableStatusUid = actionData.TableStatus.Uid;
                meta.TableStatusRowVersion = actionData.TableStatus.RowVersion;
            }

            return meta;
        }
    }
}
