/*
 * Deletes a pending order and, when AddModel is present, adds a replacement order with third-party
 * coupons in the same service call. Requests are validated and stamped before a lock keyed on the
 * table status and pending order uids and row versions is taken. Under the lock, it gathers stock
 * release details for the deleted order and occupation details for the new one, then saves through
 * PendingOrderService.DeleteAddByThirdCoupon. It then attaches the combined stock details to the
 * result, logs the deletion and passes the result to
 * RestaurantTableService.UpdateToMinAppBySimpleDto. The finally block releases the lock on every
 * path after locking.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Actions
{
    internal partial class DeleteAddPendingOrderByThirdCouponAction : IAction
    {
        public PeltaLin.HostExtension.Communication.Entity.ActionResponse Execute(PeltaLin.HostExtension.Communication.AsyncUserToken token, int userId, PeltaLin.HostExtension.Communication.Common.ActionItem actionItem)
        {
            if (actionItem == null)
                return ActionResponse.Fail("请求参数无效！");

            ThirdCouponDeleteAddPendingOrderRequestModel actionData = actionItem.GetActionData<ThirdCouponDeleteAddPendingOrderRequestModel>();
            if (actionData == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            // The pending order uid, table status uid and pending order row version must all be
            // positive before anything is locked.
            if (actionData.PendingOrderUid <= 0)
                return ActionResponse.Fail("请求参数\"PendingOrderUid\"无效！");
            if (actionData.TableStatusUid <= 0)
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            if (actionData.PendingOrderRowVersion <= 0)
                return ActionResponse.Fail("请求参数\"PendingOrderRowVersion\"无效！");
            // A null AddModel means delete only. The add-model checks and stamping run only when
            // it is present.
            if (actionData.AddModel != null)
            {
                if (actionData.AddModel.TableStatus == null)
                    return ActionResponse.Fail("请求参数\"addModel.TableStatus\"无效！");
                if (actionData.AddModel.Order == null)
                    return ActionResponse.Fail("请求参数\"addModel.Order\"无效！");
                if (actionData.AddModel.OrderItems == null || actionData.AddModel.OrderItems.Count() == 0)
                    return ActionResponse.Fail("请求参数\"addModel.OrderItems\"无效！");

                actionData.AddModel.TableStatus.UpdatedBy = actionItem.FromDeviceId;
                IProductStockOccupateableWithPendingOrder addRequest = actionData.AddModel;
                addRequest.Order.OptCashierUid = actionItem.CashierUid;
                addRequest.Order.UpdatedBy = actionItem.FromDeviceId;
            }

            var meta = buildMeta(token, actionItem, actionData);

            TableJoinLockset tableJoinLock = new TableJoinLockset(userId);
            ActionResponse checkLockFail;
            if (!tableJoinLock.TryLock(meta, out checkLockFail))
                return checkLockFail;

            try
            {
                string errorMsg;
                ChangeTableStatusAndPendingOrderSimpleDto simpleDto;

                // Release details are added before occupation details, and a null output from
                // either calculation is skipped rather than added.
                List<ProductStockOccupationDetail> stockResponse = new List<ProductStockOccupationDetail>();
                InventoryLockCaculateServices inventoryLockCaculateServices = new InventoryLockCaculateServices();
                // 检查、解冻和占用/冻结同一个的待删挂单与新挂单一部分菜品库存
                IEnumerable<ProductStockOccupationDetail> releaseDetails;
                inventoryLockCaculateServices.SetProductStockReleaseDetails(userId, actionData, out releaseDetails);
                if (releaseDetails != null)
                {
                    stockResponse.AddRange(releaseDetails);
                }

                IEnumerable<ProductStockOccupationDetail> occupateDetails;
                // AddModel is passed here even when it is null in the delete-only case.
                inventoryLockCaculateServices.SetProductStockOccupationDetails(userId, actionData.AddModel, out occupateDetails, 0);
                if (occupateDetails != null)
                {
                    stockResponse.AddRange(occupateDetails);
                }

                PendingOrderService service = new PendingOrderService();
                // Save failures return Error with the service's message. Stock details gathered
                // above are then discarded.
                if (!service.DeleteAddByThirdCoupon(userId, actionItem.FromDeviceId, actionData.PendingOrderUid, actionData.TableStatusUid, actionData.AddModel, out errorMsg, out simpleDto))
                    return ActionResponse.Error(errorMsg);

                //记录各个设备需要清的缓存
                simpleDto.ProductStockOccupationDetails = stockResponse;

                // The deletion log is built from the request data, not from the saved result.
                var syncModel = DeletePendingOrderSyncModel.Create(actionData);
                TableOptLogService tableOptLogService = new TableOptLogService();
                tableOptLogService.deletePendingOrderOptLog(token, actionItem, syncModel);

                //刷新min redis
                RestaurantTableService restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(simpleDto, userId);

                return ActionResponse.Success(6004, simpleDto);
            }
            finally
            {
                tableJoinLock.ReleaseLock();
            }
        }

        /// <summary>
        /// Unlike the add action's meta, this one also carries the pending order uid and its row
        /// version, so the lock is checked against the order being deleted as well as the table
        /// status.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, ThirdCouponDeleteAddPendingOrderRequestModel actionData)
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
                PendingOrderRowVersion = actionData.PendingOrderRowVersion
            };
        }
    }
}
