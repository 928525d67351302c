using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The order changes of the newer host actions (a table's data removed, the automatic clear
    /// after an online payment) on the orders as the Domain's records: rows are soft-deleted
    /// (del = 1, next version, the device as UpdatedBy), which the cluster sync and the clean-up
    /// take from there.
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// The live orders of a table (the order rows only).
        /// </summary>
        public IEnumerable<PendingOrder> GetCoresByTableUid(int userId, long tableUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable("select * from pendingOrder where userId = @userId and tableUid = @tableUid and del = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableUid", tableUid)).ToObjects(PendingOrder.Create);
            }
        }

        /// <summary>
        /// Removes the orders and sessions of syncData (those read for the table) in one
        /// transaction and names them in syncData's delete lists.
        /// </summary>
        public bool DeleteOrderAndStatus(int userId, string deviceId, long tableUid, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            if (syncData == null)
            {
                return false;
            }
            var orderUids = (syncData.OrderExtends ?? Enumerable.Empty<PeltaLin.Domain.Objects.PendingOrderExtend>())
                .Where(i => i?.Order != null).Select(i => i.Order.Uid).Distinct().ToList();
            var statusUids = (syncData.TableStatuses ?? Enumerable.Empty<PeltaLin.Domain.Objects.TableStatus>())
                .Select(i => i.Uid).Distinct().ToList();
            using (var conn = CreateHostConn(userId))
            using (var tran = conn.BeginTransaction())
            {
                SoftDelete(tran, "pendingOrder", userId, deviceId, orderUids);
                SoftDelete(tran, "tableStatus", userId, deviceId, statusUids);
                tran.Commit();
            }
            syncData.TableUids = new[] { tableUid };
            syncData.DeletePendingOrderUIds = orderUids;
            syncData.DeleteTableStatusUIds = statusUids;
            return true;
        }

        /// <summary>
        /// 支付后自动清台: the paid order is finished and removed with its table session, when both
        /// are still at the versions the terminal saw.
        /// </summary>
        public bool AutoClear(int userId, string deviceId, TableRowModel row, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            using (var conn = CreateHostConn(userId))
            {
                var status = new TableStatusService().GetTableStatusVersion(conn, userId, row.TableStatusUid);
                var order = GetPendingOrderVersion(conn, userId, row.PendingOrderUid);
                if (status == null || status.Del || order == null || order.Del)
                {
                    msg = "桌台或订单已不存在，请刷新后操作";
                    return false;
                }
                if (status.RowVersion != row.TableStatusRowVersion || order.RowVersion != row.PendingOrderRowVersion)
                {
                    msg = "已被其他设备操作了，请刷新后操作";
                    return false;
                }
                using (var tran = conn.BeginTransaction())
                {
                    tran.ExecuteNonQuery("update pendingOrder set state = @finish where userId = @userId and uid = @uid",
                        CreateHostDbParameter("@finish", (short)PendingOrderState.Finish), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", row.PendingOrderUid));
                    SoftDelete(tran, "pendingOrder", userId, deviceId, new List<long> { row.PendingOrderUid });
                    SoftDelete(tran, "tableStatus", userId, deviceId, new List<long> { row.TableStatusUid });
                    tran.Commit();
                }
                simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    TableUids = new[] { status.TableUid },
                    DeletePendingOrderUIds = new[] { row.PendingOrderUid },
                    DeleteTableStatusUIds = new[] { row.TableStatusUid }
                };
                return true;
            }
        }

        private void SoftDelete(ISQLExecutor executor, string table, int userId, string deviceId, List<long> uids)
        {
            if (uids == null || !uids.Any())
            {
                return;
            }
            executor.ExecuteNonQuery("update " + table + " set del = 1, updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid in (@uids)",
                CreateHostDbParameter("@updatedBy", deviceId), CreateHostDbParameter("@updatedDateTime", DateTime.Now),
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids));
        }
    }
}
