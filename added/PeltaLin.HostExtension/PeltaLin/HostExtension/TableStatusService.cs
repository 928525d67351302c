using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Persistence;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Table sessions as the Domain's records (with their row versions and soft-delete flag): by
    /// uid for the operation log, and the core rows for the table-status upload and the
    /// hang-order cleanup.
    /// </summary>
    public partial class TableStatusService
    {
        public IEnumerable<TableStatus> GetTableStatusByUids(int userId, IEnumerable<long> tableStatusUids)
        {
            return GetTableStatusByUids(userId, tableStatusUids, false);
        }

        public IEnumerable<TableStatus> GetTableStatusByUidsWithDel(int userId, IEnumerable<long> tableStatusUids)
        {
            return GetTableStatusByUids(userId, tableStatusUids, true);
        }

        private IEnumerable<TableStatus> GetTableStatusByUids(int userId, IEnumerable<long> tableStatusUids, bool withDel)
        {
            if (tableStatusUids == null || !tableStatusUids.Any())
            {
                return new List<TableStatus>();
            }
            string sql = "select * from tableStatus where userId = @userId and uid in (@uids)" + (withDel ? "" : " and del = 0");
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()))
                    .ToObjects(TableStatus.Create);
            }
        }

        /// <summary>
        /// The sessions of the user (deleted ones included, Del set), those changed since
        /// updatedSince when it is given, and only the given uids when they are given.
        /// </summary>
        public List<TableStatus> GetTableStatusCores(int userId, DateTime? updatedSince, IEnumerable<long> tableStatusUids)
        {
            if (tableStatusUids != null && !tableStatusUids.Any())
            {
                return new List<TableStatus>();
            }
            var parameters = new List<System.Data.Common.DbParameter> { CreateHostDbParameter("@userId", userId) };
            string sql = "select * from tableStatus where userId = @userId";
            if (updatedSince.HasValue)
            {
                sql += " and updatedDateTime >= @updatedSince";
                parameters.Add(CreateHostDbParameter("@updatedSince", updatedSince.Value));
            }
            if (tableStatusUids != null)
            {
                sql += " and uid in (@uids)";
                parameters.Add(CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()));
            }
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable(sql, parameters.ToArray()).ToObjects(TableStatus.Create);
            }
        }
    
        /// <summary>
        /// The session's row (with its version and soft-delete flag), or null.
        /// </summary>
        public TableStatus GetTableStatusVersion(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            string sql = "select * from tableStatus where userId = @userId and uid = @uid";
            return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", tableStatusUid))
                .FirstOrDefault(TableStatus.Create);
        }

        /// <summary>
        /// The tables of the live sessions.
        /// </summary>
        public IEnumerable<long> GetTableUids(int userId, IEnumerable<long> tableStatusUids)
        {
            return GetTableUids(userId, tableStatusUids, false);
        }

        /// <summary>
        /// The tables of the sessions, deleted ones included.
        /// </summary>
        public IEnumerable<long> GetTableUidsWithDel(int userId, IEnumerable<long> tableStatusUids)
        {
            return GetTableUids(userId, tableStatusUids, true);
        }

        private List<long> GetTableUids(int userId, IEnumerable<long> tableStatusUids, bool withDel)
        {
            if (tableStatusUids == null || !tableStatusUids.Any())
            {
                return new List<long>();
            }
            string sql = "select distinct tableUid from tableStatus where userId = @userId and uid in (@uids)" + (withDel ? "" : " and del = 0");
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()))
                    .ToObjects(row => row.GetValue<long>("tableUid"));
            }
        }

        /// <summary>
        /// The live sessions among the given ones that have an order (status Ordered).
        /// </summary>
        public List<long> GetOrderedUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            string sql = "select uid from tableStatus where userId = @userId and uid in (@uids) and status = @status and del = 0";
            return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()), CreateHostDbParameter("@status", (short)TableInStatus.Ordered))
                .ToObjects(row => row.GetValue<long>("uid"));
        }

        /// <summary>
        /// The live orders of the given sessions.
        /// </summary>
        public List<long> GetPendingOrderUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            string sql = "select uid from pendingOrder where userId = @userId and tableStatusUid in (@uids) and del = 0";
            return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()))
                .ToObjects(row => row.GetValue<long>("uid"));
        }
    
        /// <summary>
        /// The live sessions of a table.
        /// </summary>
        public List<TableStatus> GetTableStatusByTableUid(int userId, long tableUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable("select * from tableStatus where userId = @userId and tableUid = @tableUid and del = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableUid", tableUid)).ToObjects(TableStatus.Create);
            }
        }

        /// <summary>
        /// True when the table has a live session of another group than the given one.
        /// </summary>
        public bool hasTableStatus(ISQLExecutor conn, int userId, long tableUid, long groupUid)
        {
            var count = conn.ExecuteScalar("select count(1) from tableStatus where userId = @userId and tableUid = @tableUid and groupUid <> @groupUid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableUid", tableUid), CreateHostDbParameter("@groupUid", groupUid));
            return System.Convert.ToInt64(count ?? 0) > 0;
        }

        /// <summary>
        /// True when the session is stored and not deleted.
        /// </summary>
        public bool hasTableStatus(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            var count = conn.ExecuteScalar("select count(1) from tableStatus where userId = @userId and uid = @uid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", tableStatusUid));
            return System.Convert.ToInt64(count ?? 0) > 0;
        }
    
        /// <summary>
        /// Removes the soft-deleted table sessions last changed before the date.
        /// </summary>
        public bool DeleteByDel(ISQLExecutor conn, DateTime updatedBefore)
        {
            return conn.ExecuteNonQuery("delete from tableStatus where del = 1 and updatedDateTime < @updatedBefore", CreateHostDbParameter("@updatedBefore", updatedBefore)) >= 0;
        }
    }
}
