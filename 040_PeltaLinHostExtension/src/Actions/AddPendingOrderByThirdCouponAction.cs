/*
 * Handles a request to add a pending order that carries third-party coupons. It first rejects a
 * missing action item, action data, table status, order or empty item list, then stamps the
 * device, cashier and user ids onto the request. Under a lock built from the table status uid and
 * row version, it refuses if the table already has this pending order. It then computes stock
 * occupation, saves through PendingOrderService.AddByThirdCoupon, writes an operation log and
 * passes the result DTO to RestaurantTableService.UpdateToMinAppBySimpleDto. The lock is released
 * in a finally block, so it is freed on every path after it has been taken.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Actions
{
    internal partial class AddPendingOrderByThirdCouponAction : IAction
    {
        public PeltaLin.HostExtension.Communication.Entity.ActionResponse Execute(PeltaLin.HostExtension.Communication.AsyncUserToken token, int userId, PeltaLin.HostExtension.Communication.Common.ActionItem actionItem)
        {
            if (actionItem == null)
                return ActionResponse.Fail("请求参数无效！");

            ThirdCouponPendingOrderRequestModel actionData = actionItem.GetActionData<ThirdCouponPendingOrderRequestModel>();
            if (actionData == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");

            if (actionData.TableStatus == null)
                return ActionResponse.Fail("请求参数\"TableStatus\"无效！");

            if (actionData.Order == null)
                return ActionResponse.Fail("请求参数\"Order\"无效！");

            // An empty item list is rejected the same way as a null one, so every later step can
            // assume at least one item.
            if (actionData.OrderItems == null || actionData.OrderItems.Count() == 0)
                return ActionResponse.Fail("请求参数\"OrderItems\"无效！");

            // Order and OrderItems are read through the stock-occupation interface, and the
            // objects obtained here are the ones stamped below and passed to the save call.
            IProductStockOccupateableWithPendingOrder request = actionData;
            var order = request.Order;
            var orderItems = request.OrderItems;

            actionData.TableStatus.UpdatedBy = actionItem.FromDeviceId;

            order.OptCashierUid = actionItem.CashierUid;
            order.UpdatedBy = actionItem.FromDeviceId;

            if (orderItems != null)
            {
                // Each item gets the caller's userId before the lock is taken and before anything
                // is saved.
                foreach (var o in orderItems)
                {
                    o.UserId = userId;
                }
            }

            var meta = buildMeta(token, actionItem, actionData);

            TableJoinLockset tableJoinLock = new TableJoinLockset(userId);
            ActionResponse checkLockFail;
            // When TryLock fails, the response it produced is returned as is. The try/finally
            // starts only after a successful lock, so ReleaseLock is never called for a lock that
            // was not taken.
            if (!tableJoinLock.TryLock(meta, out checkLockFail))
                return checkLockFail;

            try
            {
                //(前Check逻辑) 还需要检查是否已下单
                PendingOrderService service = new PendingOrderService();
                // This check runs inside the lock, so two devices submitting the same table status
                // and order uid cannot both pass it. The second one gets code -1002, and the
                // finally block still releases the lock.
                if (service.hasPendingOrder(userId, actionData.TableStatus.Uid, actionData.Order.Uid))
                {
                    return ActionResponse.Create(-1002, "已被其他设备下单了，请刷新后操作", false, 0, null);
                }

                IEnumerable<ProductStockOccupationDetail> occupateDetails;
                InventoryLockCaculateServices inventoryLockCaculateServices = new InventoryLockCaculateServices();
                // Occupation details are computed from the whole request before saving. If the
                // save below fails, they are discarded with the aborted response.
                inventoryLockCaculateServices.SetProductStockOccupationDetails(userId, actionData, out occupateDetails, 0);

                string errorMsg;
                ChangeTableStatusAndPendingOrderSimpleDto simpleDto;
                // Save failures return Abort with the service's message, which is distinct from
                // the Fail responses used for request validation.
                if (!service.AddByThirdCoupon(actionData.TableStatus, order, orderItems, actionData.OrderPayments, actionData.ThirdCoupons, actionData.PromotionCoupons, out errorMsg, out simpleDto))
                    return ActionResponse.Abort(errorMsg);

                //记录各个设备需要清的缓存
                simpleDto.ProductStockOccupationDetails = occupateDetails;

                TableOptLogService tableOptLogService = new TableOptLogService();
                tableOptLogService.addPendingOrderOptLog(token, actionItem, simpleDto, null);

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
        /// Lock metadata carries only the table status uid and its row version, not a pending order
        /// uid or row version.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, ThirdCouponPendingOrderRequestModel actionData)
        {
            return new PendingOrderMeta()
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                TableStatusUid = actionData.TableStatus.Uid, //绑定桌台id
                TableStatusRowVersion = actionData.TableStatus.RowVersion
            };
        }
    }
}
