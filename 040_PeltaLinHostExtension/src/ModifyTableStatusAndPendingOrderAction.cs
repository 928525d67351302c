/*
 * Saves an edited pending order together with its table status. Execute validates the payload,
 * stamps user, cashier and device onto the order, its items and the table status, and builds a
 * single meta. It rejects the request if VersionLimitService reports a version limit for this
 * action. It then takes the table lock, computes product stock occupation details, snapshots the
 * current order by table status uid, and calls PendingOrderService.Modify. On success the dto gets
 * the stock details attached; the change is logged against the snapshot, pushed to the mini-app
 * and returned. After TryLock succeeds, the finally block releases the lock on every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension
{
    internal partial class ModifyTableStatusAndPendingOrderAction:IAction
    {
        public Communication.Entity.ActionResponse Execute(Communication.AsyncUserToken token,
            int userId, Communication.Common.ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            AddPendingOrderRequestModel actionData = actionItem.GetActionData<AddPendingOrderRequestModel>();

            // Checks run in this order, and the message names the first missing piece. OrderItems
            // must be both non-null and non-empty.
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.TableStatus == null)
            {
                return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
            }
            else if (actionData.Order == null)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }
            else if (actionData.OrderItems == null || actionData.OrderItems.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
            }

            // Order and OrderItems are read through the IProductStockOccupateableWithPendingOrder
            // view of the request, the same view buildMeta uses for the order row version.
            IProductStockOccupateableWithPendingOrder request = actionData;
            var order = request.Order;
            var orderItems = request.OrderItems;

            // These stamps are applied before the meta is built and the lock taken, and they
            // travel into Modify with the order.
            order.UserId = userId;
            order.OptCashierUid = actionItem.CashierUid;
            order.UpdatedBy = actionItem.FromDeviceId;

            foreach (PendingOrderItem item in orderItems)
            {
                item.UserId = userId;
            }

            actionData.TableStatus.UpdatedBy = actionItem.FromDeviceId;
            PendingOrderMeta meta = buildMeta(token, actionItem, actionData);
            VersionLimitService versionLimitService = new VersionLimitService();

            ActionResponse response;
            // The version limit check comes before locking, so a request rejected here holds no
            // lock.
            if (versionLimitService.isVersionLimit(token, actionItem.ActionType, meta, out response))
            {
                return response;
            }

            TableJoinLockset tableLockset = new TableJoinLockset(userId);
            if (!tableLockset.TryLock(meta, out response))
            {
                return response;
            }

            try
            {
                string orderCallBackData;

                IEnumerable<ProductStockOccupationDetail> productStockDetails;
                InventoryLockCaculateServices inventoryLockCaculateService = new InventoryLockCaculateServices();
                // Stock occupation details are computed under the lock and before Modify. They are
                // only attached to the dto after Modify succeeds.
                inventoryLockCaculateService.SetProductStockOccupationDetails(userId, actionData, out productStockDetails);

                ChangeTableStatusAndPendingOrderSimpleService simpleService = new ChangeTableStatusAndPendingOrderSimpleService();
                // The current order is captured before Modify changes it, so the operation log can
                // compare the old state with the new dto.
                ChangeTableStatusAndPendingOrderSimpleDto curOrderJsonDto = simpleService.GetOrderByTableStatusUid(userId, actionData.TableStatus.Uid);

                PendingOrderService orderService = new PendingOrderService();

                ChangeTableStatusAndPendingOrderSimpleDto dto;


                if (!orderService.Modify(actionData.TableStatus, order,
                    orderItems, actionData.ThirdCoupons, actionData.PromotionCoupons, 
                out orderCallBackData, out dto))
                {
                    // When Modify fails, its callback data string goes back in an Abort response.
                    // The finally block still releases the lock.
                    return ActionResponse.Abort(orderCallBackData);
                }

                // If Modify succeeds with a null dto, the stock details are skipped, but the log
                // and the mini-app push still receive that dto.
                if (dto != null)
                {
                    dto.ProductStockOccupationDetails = productStockDetails;
                }

                TableOptLogService optLogService = new TableOptLogService();
                
                optLogService.modifyPendingOrderOptLog(token, actionItem, dto,curOrderJsonDto);
                RestaurantTableService restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(dto, userId);
       
                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);
            }
            finally
            {
                tableLockset.ReleaseLock();
            }

        }

        /// <summary>
        /// Builds the single meta used for both the version check and the lock. It pairs the table
        /// status uid and row version with the pending order uid and row version.
        /// </summary>
        private PendingOrderMeta buildMeta(Communication.AsyncUserToken token,
            Communication.Common.ActionItem actionItem, AddPendingOrderRequestModel actionData)
        {
            PendingOrderMeta meta = new PendingOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                TableStatusUid = actionData.TableStatus.Uid,
                TableStatusRowVersion = actionData.TableStatus.RowVersion,
                PendingOrderUid = actionData.Order.Uid,
                PendingOrderRowVersion = ((IProductStockOccupateableWithPendingOrder)actionData).Order.RowVersion
            };

            return meta;
        }
    }
}
