/*
 * Opens a table, places an order and takes payment in one request. Execute validates and converts
 * the request, then stamps the cashier and device onto the order and table status. While holding a
 * TableJoinLockset lock for the table, it rejects tables already opened, computes inventory
 * occupation and calls PendingOrderService.DianDanAndShouYin, then logs the operation and pushes
 * the result to the cloud. The lock is released in a finally block, so every return after TryLock
 * succeeds frees it, including the -1002 rejection. The success payload is the service's DTO with
 * the occupation details attached.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    partial class DianDanAndShouYinAction : IAction
    {
        public ActionResponse Execute(Communication.AsyncUserToken token, int userId, Communication.Common.ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<DianDanAndShouYinRequestModel>();

            ActionResponse response = checkActionData(actionData);
            if (response != null) return response;

            // Conversion happens only after checkActionData, which guarantees that Order is
            // non-null and OrderItems is non-empty.
            var order = actionData.Order.ToDomainRecord();
            var orderItems = actionData.OrderItems.ToDomainRecords();
            // Must run before the service call so the stored order and table status carry this
            // device as updater and the request's cashier.
            initActionData(userId, actionItem, actionData, order);

            var meta = buildMeta(token, actionItem, actionData);

            var tableJoinLockset = new TableJoinLockset(userId);
            // If TryLock fails, its response is returned directly and no lock needs releasing,
            // which is why this sits outside the try.
            if (!tableJoinLockset.TryLock(meta, out response)) return response;

            try
            {
                //防止，多设备情况下开同一台
                var tableStatusService = new TableStatusService();
                // The check runs while the lock is held and after validation; a table status
                // already stored for this table and group rejects the request with code -1002, and
                // nothing is written.
                if (tableStatusService.hasTableStatus(userId, actionData.TableStatus.TableUid, actionData.TableStatus.GroupUid))
                {
                    return ActionResponse.Create(-1002, "已被其他设备开台了，请刷新后操作");
                }

                string message;
                IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails;
                var inventoryLockCaculateServices = new InventoryLockCaculateServices();
                // Occupation details are computed for the single order Uid before the order is
                // saved; they are attached to the DTO only if the save succeeds and are dropped
                // otherwise.
                inventoryLockCaculateServices.SetProductStockOccupationDetails(userId, actionData.IsUseInventoryLock, new List<long>() { actionData.Order.Uid },1,  out productStockOccupationDetails);

                ChangeTableStatusAndPendingOrderSimpleDto simpleDto;
                PendingOrderService pendingOrderService = new PendingOrderService();
                if (!pendingOrderService.DianDanAndShouYin(actionData.TableStatus, order, orderItems, actionData.Payments, actionData.IsClearTable, out message, out simpleDto))
                {
                    // Abort carries the service's message; no log or cloud update happens on this
                    // path.
                    return ActionResponse.Abort(message);
                }
                simpleDto.ProductStockOccupationDetails = productStockOccupationDetails;

                //记录日志
                var tableOptLogService = new TableOptLogService();
                // When the table is cleared, the log receives a DTO that also includes the
                // request's table status and order; see buildTableOptLog.
                tableOptLogService.dianDanAndShouYinOptLog(token, actionItem, buildTableOptLog(actionData, order, orderItems, simpleDto));

                //update cloud at min level
                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(simpleDto, userId);

                return ActionResponse.Success(6004, simpleDto);
            }
            finally
            {
                tableJoinLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// When IsClearTable is set, returns a new DTO whose lists copy the service's lists,
        /// treating null as empty. It then appends the request's table status and a
        /// PendingOrderExtend of the converted order and items. Otherwise the service DTO is
        /// returned as is. Example: the service returns null TableStatuses and one OrderExtend, so
        /// the log DTO has one table status and two order extends. Other fields of the service DTO
        /// are not carried into the new one.
        /// </summary>
        private ChangeTableStatusAndPendingOrderSimpleDto buildTableOptLog(DianDanAndShouYinRequestModel actionData, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            if (actionData.IsClearTable)
            {
                var  deleteTableStatusUIds = new List<long>();
                if (simpleDto.DeleteTableStatusUIds != null)
                {
                    deleteTableStatusUIds.AddRange(simpleDto.DeleteTableStatusUIds);
                }

                var tableStatuss = new List<TableStatus>();
                if (simpleDto.TableStatuses != null)
                {
                    tableStatuss.AddRange(simpleDto.TableStatuses);
                }
                tableStatuss.Add(actionData.TableStatus);

                var orderExtends = new List<PendingOrderExtend>();
                if (simpleDto.OrderExtends != null)
                {
                    orderExtends.AddRange(simpleDto.OrderExtends);
                }
                orderExtends.Add(new PendingOrderExtend
                {
                    Order = order,
                    Items = orderItems,
                });

                return new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    DeleteTableStatusUIds = deleteTableStatusUIds,
                    TableStatuses = tableStatuss,
                    OrderExtends = orderExtends
                };
            } 
            
            return simpleDto;
        }

        private void initActionData(int userId, ActionItem actionItem, KaiTaiAndAddPendingOrderRequestModel actionData, PendingOrder order)
        {
            order.OptCashierUid = actionItem.CashierUid;

            order.UpdatedBy = actionItem.FromDeviceId;
            actionData.TableStatus.UpdatedBy = actionItem.FromDeviceId;
        }

        /// <summary>
        /// Checks run in order and the first failure returns; each listed TableStatus id must be
        /// non-zero. Order, OrderItems and Payments must be present, with at least one item and one
        /// payment. Null means valid.
        /// </summary>
        private ActionResponse checkActionData(KaiTaiAndAddPendingOrderRequestModel actionData)
        {
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (actionData.TableStatus == null)
            {
                return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
            }

            if (actionData.TableStatus.RegionUid == 0)
            {
                return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
            }

            if (actionData.TableStatus.TableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            }

            if (actionData.TableStatus.CashierUid == 0)
            {
                return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            }

            if (actionData.TableStatus.GroupUid == 0)
            {
                return ActionResponse.Fail("请求参数\"GroupUid\"无效！");
            }

            if (actionData.TableStatus.Uid == 0)
            {
                return ActionResponse.Fail("请求参数\"Uid\"无效！");
            }

            if (actionData.Order == null || actionData.Order.Uid == 0)
            {
                return ActionResponse.Fail("请求参数\"Order\"无效！");
            }

            if (actionData.OrderItems == null || actionData.OrderItems.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
            }

            if (actionData.Payments == null || actionData.Payments.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"Payments\"无效！");
            }

            return null;
        }

        /// <summary>
        /// Builds the lock metadata from the device, the session, the table, and the table status
        /// Uid and RowVersion the client sent.
        /// </summary>
        private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, KaiTaiAndAddPendingOrderRequestModel actionData)
        {
            var meta = new PendingOrderMeta
            {
                DeviceId = actionItem.FromDeviceId,
                DeviceName = actionItem.FromDeviceName,
                SessionId = token.SessionId,
                ActionType = actionItem.ActionType,
                TableUid = actionData.TableStatus.TableUid,
                TableStatusUid = actionData.TableStatus.Uid,
                TableStatusRowVersion = actionData.TableStatus.RowVersion
            };

            return meta;
        }
    }
}
