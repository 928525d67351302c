/*
 * Deletes what is held for one table: its pending orders and table statuses. Execute validates the
 * request, snapshots the table's current statuses and orders with buldSyncData, turns that
 * snapshot into lock entries with buildMetas, and only then locks, deletes, logs and clears the
 * table through the data services. The same snapshot goes to the delete and to the log, so both
 * see the state from before deletion.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PeltaLin.HostExtension
{
    partial class DeleteHostDataAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            var actionData = actionItem.GetActionData<DeleteHostDataRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.userId == 0)
            {
                return ActionResponse.Fail("请求参数\"userId\"无效！");
            }
            else if (actionData.tableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"tableUid\"无效！");
            }
            // Read before any change; if the table has neither orders nor statuses, the lock list
            // built next is empty.
            ChangeTableStatusAndPendingOrderSimpleDto syncData = buldSyncData(userId, actionData.tableUid);

            var metas = buildMetas(token, actionItem, syncData);
            // With nothing to lock, the request reports success under code 6002 without calling
            // any delete service.
            if (!metas.Any())
            {
                return ActionResponse.Success(6002, actionData);
            }
            ActionResponse notifyResult;
            var lockOrders = new TableJoinLockset(userId);
            // If the lock can't be taken, TryLock's response is returned as is and nothing is
            // deleted.
            if (!lockOrders.TryLock(metas, out notifyResult))
            {
                return notifyResult;
            }
            try
            {
                var pendingOrderService = new PendingOrderService();
                pendingOrderService.DeleteOrderAndStatus(userId, actionItem.FromDeviceId, actionData.tableUid, syncData);


                var tableOptLogService = new TableOptLogService();
                tableOptLogService.deleteTableDataOptLog(token, actionItem, syncData);

                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.ClearTableToMinApp(userId, new[] { actionData.tableUid });
                return ActionResponse.Success(6002, actionData);
            }
            finally
            {
                // Released in finally so an exception from any of the three services doesn't leave
                // the table locked.
                lockOrders.ReleaseLock();
            }
        }

        /// <summary>
        /// OrderExtends is a deferred Select, so each enumeration, here in buildMetas and again in
        /// later consumers, wraps the orders in new PendingOrderExtend objects that carry only
        /// Order.
        /// </summary>
        private ChangeTableStatusAndPendingOrderSimpleDto buldSyncData(int userId, long tableUid)
        {
            var syncData = new ChangeTableStatusAndPendingOrderSimpleDto();
            var tableStatusService = new TableStatusService();
            syncData.TableStatuses = tableStatusService.GetTableStatusByTableUid(userId, tableUid);
            var pendingOrderService = new PendingOrderService();
            syncData.OrderExtends = pendingOrderService
                .GetCoresByTableUid(userId, tableUid)
                .Select(i => new PendingOrderExtend { Order = i });
            return syncData;
        }

        /// <summary>
        /// Produces one lock entry per distinct table status and order pair, keyed as
        /// "tableStatusUid;orderUid". Orders are added first, then table statuses whose pair isn't
        /// already present. Every entry sets SkipCheck and carries no row versions.
        /// </summary>
        private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            var allMetas = new Dictionary<string, PendingOrderMeta>();
            if (syncData.OrderExtends != null)
            {
                foreach (var item in syncData.OrderExtends)
                {
                    var order = item.Order;
                    var key = $"{order.TableStatusUid};{order.Uid}";
                    PendingOrderMeta meta;
                    if (!allMetas.TryGetValue(key, out meta))
                    {
                        meta = new PendingOrderMeta()
                        {
                            DeviceId = actionItem.FromDeviceId,
                            DeviceName = actionItem.FromDeviceName,
                            SessionId = token.SessionId,
                            ActionType = actionItem.ActionType,
                            TableStatusUid = order.TableStatusUid,
                            PendingOrderUid = order.Uid,
                            SkipCheck = true,
                        };
                        allMetas[key] = meta;
                    }
                }
            }
            if (syncData.TableStatuses != null)
            {
                foreach (var item in syncData.TableStatuses)
                {
                    // A null PendingOrderUid formats as nothing, so status 7 with no order gets
                    // key "7;" while its entry carries order uid 0; it won't merge with an order
                    // entry keyed "7;0".
                    var key = $"{item.Uid};{item.PendingOrderUid}";
                    PendingOrderMeta meta;
                    if (!allMetas.TryGetValue(key, out meta))
                    {
                        meta = new PendingOrderMeta()
                        {
                            DeviceId = actionItem.FromDeviceId,
                            DeviceName = actionItem.FromDeviceName,
                            SessionId = token.SessionId,
                            ActionType = actionItem.ActionType,
                            TableStatusUid = item.Uid,
                            PendingOrderUid = item.PendingOrderUid ?? 0,
                            SkipCheck = true,
                        };
                        allMetas[key] = meta;
                    }
                }
            }
            return allMetas.Values.ToList();
        }
    }
}
