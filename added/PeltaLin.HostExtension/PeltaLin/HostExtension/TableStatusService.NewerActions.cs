using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The table changes of the newer host actions (复台, batch status change) on the table
    /// sessions as the Domain's records: each changed row moves to its next version and takes the
    /// device as UpdatedBy, and the dto carries the changed sessions for the terminals.
    /// </summary>
    public partial class TableStatusService
    {
        /// <summary>
        /// 复台: the live sessions of the group, settled but not cleared, go back to awaiting order.
        /// Only a group without an open order is restored; false (and no dto) otherwise.
        /// </summary>
        public bool Futai(int userId, long groupUid, string deviceId, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            simpleDto = null;
            List<long> uids;
            using (var conn = CreateHostConn(userId))
            {
                uids = conn.GetDataTable("select uid from tableStatus where userId = @userId and groupUid = @groupUid and del = 0",
                        CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@groupUid", groupUid))
                    .Rows.Cast<DataRow>().Select(row => Convert.ToInt64(row["uid"])).ToList();
                if (!uids.Any())
                {
                    return false;
                }
                var openOrders = conn.ExecuteScalar("select count(1) from pendingOrder where userId = @userId and tableStatusUid in (@uids) and del = 0 and state <> @finish",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids), CreateHostDbParameter("@finish", (short)PendingOrderState.Finish));
                if (Convert.ToInt64(openOrders ?? 0) > 0)
                {
                    return false;
                }
                conn.ExecuteNonQuery("update tableStatus set status = @status, pendingOrderUid = null, updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid in (@uids) and del = 0",
                    CreateHostDbParameter("@status", (short)TableInStatus.Ordered), CreateHostDbParameter("@updatedBy", deviceId),
                    CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids));
            }

            var statuses = GetTableStatusByUids(userId, uids).ToList();
            simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
            {
                TableStatuses = statuses,
                TableUids = statuses.Select(i => i.TableUid).Distinct().ToList()
            };
            return true;
        }

        /// <summary>
        /// Writes every given session (its table, people, state, order, cashier, guiders, mark,
        /// customer and remark) in one transaction; false, with nothing written, when one of them is
        /// not a live session.
        /// </summary>
        public bool BatchUpdate(int userId, IEnumerable<TableStatus> statuses, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            simpleDto = null;
            var list = (statuses ?? Enumerable.Empty<TableStatus>()).Where(i => i != null).ToList();
            if (!list.Any())
            {
                return false;
            }
            const string sql = "update tableStatus set regionUid = @regionUid, tableUid = @tableUid, peopleCount = @peopleCount, childrenCount = @childrenCount, status = @status, "
                + "pendingOrderUid = @pendingOrderUid, cashierUid = @cashierUid, guiders = @guiders, markNo = @markNo, customerUid = @customerUid, remark = @remark, "
                + "updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid = @uid and del = 0";
            var now = DateTime.Now;
            using (var conn = CreateHostConn(userId))
            using (var tran = conn.BeginTransaction())
            {
                foreach (var status in list)
                {
                    int count = tran.ExecuteNonQuery(sql,
                        CreateHostDbParameter("@regionUid", status.RegionUid), CreateHostDbParameter("@tableUid", status.TableUid),
                        CreateHostDbParameter("@peopleCount", status.PeopleCount), CreateHostDbParameter("@childrenCount", status.ChildrenCount),
                        CreateHostDbParameter("@status", (short)status.Status), CreateHostDbParameter("@pendingOrderUid", status.PendingOrderUid),
                        CreateHostDbParameter("@cashierUid", status.CashierUid), CreateHostDbParameter("@guiders", status.Guiders),
                        CreateHostDbParameter("@markNo", status.MarkNo), CreateHostDbParameter("@customerUid", status.CustomerUid),
                        CreateHostDbParameter("@remark", status.Remark), CreateHostDbParameter("@updatedBy", status.UpdatedBy),
                        CreateHostDbParameter("@updatedDateTime", now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", status.Uid));
                    if (count <= 0)
                    {
                        tran.Rollback();
                        return false;
                    }
                }
                tran.Commit();
            }

            var changed = GetTableStatusByUids(userId, list.Select(i => i.Uid)).ToList();
            simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
            {
                TableStatuses = changed,
                TableUids = changed.Select(i => i.TableUid).Distinct().ToList()
            };
            return true;
        }
    }
}
