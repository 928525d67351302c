/*
 * Deletes a batch of pending orders together with their table statuses. Execute builds one
 * PendingOrderMeta per model and checks the client version limit. It then holds a TableJoinLockset
 * lock over all metas while it computes inventory release details, deletes the orders, logs and
 * updates the cloud; the finally block releases the lock. The success payload, code 2106, is a
 * sync model built from the request with the release details attached. The service's DTO only
 * feeds the cloud update.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Communication.Common;
using Newtonsoft.Json;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    partial class LorroDorDeletePendingOrderAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<LorroDorDeletePendingOrderRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // An empty Models list is rejected before any metas are built.
            if (!(actionData.Models.Count > 0))
            {
                return ActionResponse.Fail("请求参数\"Models\"无效！");
            }

            var tableStatusMetas = buildMetas(token, actionItem, actionData);

            var versionLimitService = new VersionLimitService();

            ActionResponse actionResponse;
            // The version limit is checked before locking, so a rejected client never takes the
            // lock.
            if (versionLimitService.isVersionLimit(token, actionItem.ActionType, tableStatusMetas, out actionResponse))
            {
                return actionResponse;
            }

            var tableJoinLockset = new TableJoinLockset(userId);
            if (!tableJoinLockset.TryLock(tableStatusMetas, out actionResponse))
            {
                return actionResponse;
            }

            try
            {
                var inventoryLockCaculateServices = new InventoryLockCaculateServices();

                List<ProductStockOccupationDetail> productStockReleaseDetails;
                // Release details are computed before deletion; if the deletion fails they are
                // discarded and not returned.
                inventoryLockCaculateServices.SetProductStockReleaseDetails(userId,  actionData.Models,  out productStockReleaseDetails);


                string message;



                // Both projections are deferred and are evaluated from Models when the service
                // enumerates them, one Uid per model in the same order.
                var pendingOrderUIds = actionData.Models.Select(i => i.PendingOrderUid);
                var tableStatusUIds = actionData.Models.Select(i => i.TableStatusUid);

                PendingOrderService pendingOrderService = new PendingOrderService();

                var simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
                // The service fills simpleDto in place; it is read only by the cloud update below.
                if (!pendingOrderService.DeletePendingOrders(userId, actionItem.FromDeviceId, pendingOrderUIds, tableStatusUIds, simpleDto))
                {
                    message = "作废订单失败！";

                    return ActionResponse.Error(message);
                }

                //同步到网络设备
                var dto = LorroDorDeletePendingOrderSyncModel.Create(actionData);
                dto.ProductStockOccupationDetails = productStockReleaseDetails;

                //record opt log
                var tableOptLogService = new TableOptLogService();
                tableOptLogService.lorroDorDeletePendingOrderOptLog(token, actionItem,  actionData);

                
                //update cloud at min level
                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(simpleDto, userId);

                return ActionResponse.Success(2106, dto);
            }
            finally
            {
                tableJoinLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// Each meta carries the table status and pending order Uids with their row versions, plus
        /// the device and session. The list keeps the order of Models.
        /// </summary>
        private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, LorroDorDeletePendingOrderRequestModel actionData)
        {
            var result = new List<PendingOrderMeta>();
            foreach (var i in actionData.Models)
            {
                var meta = new PendingOrderMeta
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,
                    ActionType = actionItem.ActionType,
                    TableStatusUid = i.TableStatusUid,
                    TableStatusRowVersion = i.TableStatusRowVersion,
                    PendingOrderUid = i.PendingOrderUid,
                    PendingOrderRowVersion = i.PendingOrderRowVersion
                };

                result.Add(meta);
            }

            return result;
        }
    }
}
