/*
 * Voids a pending order identified through a third-party group coupon. The request is validated
 * first, then turned into a lock descriptor. A TableJoinLockset lock is held while the order is
 * deleted, stock occupation is released, an operation log is written and a notification is sent.
 * Once the lock is acquired, the finally block releases it on every exit path, including the error
 * return.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Actions
{
    /// <summary>
    /// 通过第三方团票券码作废挂单【注：这种方式，都需要删除挂单，所以放在这里】
    /// </summary>
    partial class DeletePendingOrderByThirdCouponAction : IAction
    {
        /// <summary>
        /// Each invalid input returns a Fail response before any lock is taken, so a rejected
        /// request never touches tables or orders.
        /// </summary>
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            ThirdCouponDeletePendingOrderRequestModel actionData = actionItem.GetActionData<ThirdCouponDeletePendingOrderRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (actionData.PendingOrderUid <= 0)
            {
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！");
            }

            if (actionData.TableStatusUid <= 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }

            // Only the pending-order row version is range-checked here; the table-status row
            // version is passed to the lock descriptor as sent.
            if (actionData.PendingOrderRowVersion <= 0)
            {
                return ActionResponse.Fail("请求参数\"PendingOrderRowVersion\"无效！");
            }

            //初始化pendingorder meta对象
            PendingOrderMeta pendingOrderMeta = this.buildMeta(token, actionItem, actionData);

            ActionResponse respLocking = null;

            TableJoinLockset locker = new TableJoinLockset(userId);
            // When locking fails, the response built by TryLock is returned unchanged and the try
            // block never runs, so ReleaseLock is not called for a lock that was never held.
            if (!locker.TryLock(pendingOrderMeta, out respLocking))
            {
                return respLocking;
            }

            try
            {
                PendingOrderService poService = new PendingOrderService();

                //取出当前table对应的订单
                poService.GetPendingOrderByTableStatusUid(userId, actionData.TableStatusUid);

                // 执行作废
                ChangeTableStatusAndPendingOrderSimpleDto resultChangeToEmptyDto = null;
                // A failed deletion returns Error rather than Fail; the finally block still
                // releases the lock.
                if (!poService.DeleteByThirdCoupon(userId, actionItem.FromDeviceId, actionData.PendingOrderUid, actionData.TableStatusUid, out resultChangeToEmptyDto))
                {
                    return ActionResponse.Error("作废订单失败！");
                }

                //处理产品库存解锁
                InventoryLockCaculateServices inventoryLockCaculateSvc = new InventoryLockCaculateServices();
                IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails;
                // Release details are computed from the request data and attached to the deletion
                // result, so both the notification and the response carry them.
                inventoryLockCaculateSvc.SetProductStockReleaseDetails(userId, actionData, out productStockOccupationDetails);
                resultChangeToEmptyDto.ProductStockOccupationDetails = productStockOccupationDetails;

                //构造删除挂单的同步数据模型
                DeletePendingOrderSyncModel syncData = DeletePendingOrderSyncModel.Create(actionData);

                TableOptLogService soSvc = new TableOptLogService();
                // The operation log is written only after the deletion succeeded, using the sync
                // model derived from the same request.
                soSvc.deletePendingOrderOptLog(token, actionItem, syncData);



                RestaurantTableService rts = new RestaurantTableService();
                //发通知
                rts.UpdateToMinAppBySimpleDto(resultChangeToEmptyDto, userId);

                // The result DTO from the deletion, now carrying the stock details, is returned
                // with code 6004.
                return ActionResponse.Success<ChangeTableStatusAndPendingOrderSimpleDto>(6004, resultChangeToEmptyDto);
            }
            finally
            {
                locker.ReleaseLock();
            }
        }

        /// <summary>
        /// Combines device identity from the action item, the session from the token, and the table
        /// and order uids and row versions from the request, for TryLock to use.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, ThirdCouponDeletePendingOrderRequestModel actionData)
        {
            return new PendingOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                TableStatusUid = actionData.TableStatusUid,
                TableStatusRowVersion = actionData.TableStatusRowVersion,
                PendingOrderUid = actionData.PendingOrderUid,
                PendingOrderRowVersion = actionData.PendingOrderRowVersion
            };
        }
    }
}
