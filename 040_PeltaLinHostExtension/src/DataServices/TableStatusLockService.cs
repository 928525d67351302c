/*
 * Stores table-status locks in the tableStatusLock table, scoped by userId, with soft delete
 * through a del flag and the update time. Lookups go by tableStatusUid, while writes and Remove go
 * by the lock's own uid. Methods take an ISQLExecutor from the caller. The exceptions are
 * GetByUidsWithDel and syncCluster, which open their own connection, and syncCluster applies rows
 * from another node inside one transaction through AddOrUpdate.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using PeltaLin.Persistence;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
namespace PeltaLin.HostExtension.DataServices
{
    public class TableStatusLockService : BaseDataService
    {
        /// <summary>
        /// Parameter names match the placeholders in the Add and Update SQL. The optional suffix is
        /// appended to every name so that several parameter sets can have distinct names.
        /// </summary>
        public DbParameter[] CreateParameters(TableStatusLock data, string suff = "")
        {
            return new DbParameter[]
            {
                CreateHostDbParameter("@uid" + suff,data.Uid),
                CreateHostDbParameter("@userId" + suff,data.UserId),
                CreateHostDbParameter("@tableStatusUid" + suff,data.TableStatusUid),
                CreateHostDbParameter("@tableUid" + suff,data.TableUid),
                CreateHostDbParameter("@deviceId" + suff,data.DeviceId),
                CreateHostDbParameter("@cashierUid" + suff,data.CashierUid),
                CreateHostDbParameter("@lockDateTime" + suff,data.LockDateTime),
                CreateHostDbParameter("@createDateTime" + suff,data.CreateDateTime),
                CreateHostDbParameter("@updateDateTime" + suff,data.UpdateDateTime),
                CreateHostDbParameter("@del" + suff,data.Del),
            };
        }
        public bool Add(ISQLExecutor conn, TableStatusLock data, bool updateDateTime = true)
        {
            // With stamping on, the lock time is also reset to now, so adding a lock records when
            // it was taken. Passing false keeps the caller's times, which syncCluster depends on.
            if (updateDateTime)
            {
                DateTime now = DateTime.Now;
                data.LockDateTime = now;
                data.CreateDateTime = now;
                data.UpdateDateTime = now;
            }
            string sql =
              @"INSERT INTO tableStatusLock (uid,userId,tableStatusUid,tableUid,deviceId,cashierUid,lockDateTime,createDateTime,updateDateTime,del)
                                  VALUES (@uid,@userId,@tableStatusUid,@tableUid,@deviceId,@cashierUid,@lockDateTime,@createDateTime,@updateDateTime,@del);";

            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
        public bool Update(ISQLExecutor conn, TableStatusLock data, bool updateDateTime = true)
        {
            if (updateDateTime)
            {
                data.UpdateDateTime = DateTime.Now;
            }
            // Unlike a plain soft delete, this writes del straight from the object, so an update
            // with Del cleared restores a removed lock. createDateTime is left unchanged.
            string sql =
              @"UPDATE tableStatusLock SET tableStatusUid=@tableStatusUid,tableUid=@tableUid,deviceId=@deviceId,cashierUid=@cashierUid,lockDateTime=@lockDateTime,
                   updateDateTime=@updateDateTime,del=@del WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
        /// <summary>
        /// The del=0 filter makes a repeat call return false and leaves the earlier update time as
        /// it was.
        /// </summary>
        public bool Remove(ISQLExecutor conn, int userId, long uid)
        {
            string sql = "UPDATE tableStatusLock SET del=1,updateDateTime=@updateDateTime WHERE userId=@userId AND uid=@uid AND del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@uid", uid),
                 CreateHostDbParameter("@updateDateTime", DateTime.Now)
            ) > 0;
        }
        /// <summary>
        /// Releases every live lock on the given table status in one statement. It returns false
        /// when none was held.
        /// </summary>
        public bool RemoveByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            string sql = "UPDATE tableStatusLock SET del=1,updateDateTime=@updateDateTime WHERE userId=@userId AND tableStatusUid=@tableStatusUid AND del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@tableStatusUid", tableStatusUid),
                 CreateHostDbParameter("@updateDateTime", DateTime.Now)
            ) > 0;
        }
        /// <summary>
        /// Purges soft-deleted locks last updated at or before the cutoff; newer deletions stay for
        /// sync to pick up.
        /// </summary>
        public bool DeleteByDel(ISQLExecutor conn, DateTime updateDateTime)
        {
            string sql = "DELETE FROM tableStatusLock WHERE del=1 and updateDateTime<=@updateDateTime ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@updateDateTime", updateDateTime)
            ) > 0;
        }
        /// <summary>
        /// Looks up by tableStatusUid, not by the lock's uid, and sees only live rows.
        /// </summary>
        public TableStatusLock Get(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            string sql = "SELECT * FROM tableStatusLock WHERE userId=@userId AND tableStatusUid=@tableStatusUid AND del=0 ";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid));
            return dt.FirstOrDefault(o => TableStatusLock.Create(o));
        }
        /// <summary>
        /// Uses its own connection for the user and includes soft-deleted rows. Null or empty input
        /// returns an empty list without a query.
        /// </summary>
        public IEnumerable<TableStatusLock> GetByUidsWithDel(int userId, IEnumerable<long> uids)
        {
            if (uids == null || uids.Count() == 0) return new List<TableStatusLock>();
            using (var conn = CreateHostConn(userId))
            {
                string sql = "select * from tableStatusLock where uid in (@uids) and userId=@userId";
                DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids));
                return dt?.ToObjects(o => TableStatusLock.Create(o));
            }
        }
        public long GetUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            string sql = "SELECT uid FROM tableStatusLock WHERE userId=@userId AND tableStatusUid=@tableStatusUid AND del=0 ";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid));
            return dt.FirstOrDefault(o => o.GetValue<long>("uid"));
        }
        /// <summary>
        /// Update matches by uid regardless of del, so an existing row, even a removed one, is
        /// overwritten and an insert happens only when no row matched.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, TableStatusLock data, bool updateDateTime = true)
        {
            if (!Update(conn, data, updateDateTime))
            {
                return Add(conn, data, updateDateTime);
            }
            return true;
        }
        public List<TableStatusLock> GetListBySyncDateTime(ISQLExecutor conn, int userId, DateTime? syncDateTime, DateTime? endDateTime = null)
        {
            string sql;
            // A null or MinValue sync point selects all live locks as a full snapshot.
            if (syncDateTime == null || syncDateTime == DateTime.MinValue)
            {
                sql = "select * from tableStatusLock where userId=@userId and del=0";
            }
            else
            {
                // Incremental reads include deleted rows so that a removal reaches the other
                // nodes.
                sql = "select * from tableStatusLock where userId=@userId and updateDateTime > @syncDateTime";
            }
            if (endDateTime != null)
            {
                // The optional end bound makes the window half-open. For example, 10:00 to 10:05
                // selects rows updated after 10:00 and up to 10:05.
                sql += " and updateDateTime <= @endDateTime";
            }
            DataTable dt = conn.GetDataTable(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@syncDateTime", syncDateTime),
                 CreateHostDbParameter("@endDateTime", endDateTime));
            return dt.ToObjects(o => TableStatusLock.Create(o));
        }

        /// <summary>
        /// 集群同步时调用
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<TableStatusLock> tableStatusLocks)
        {
            // Empty input returns true without opening a connection.
            if (tableStatusLocks == null || !tableStatusLocks.Any())
            {
                return true;
            }
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var info in tableStatusLocks)
                        {
                            // Timestamps are kept as sent. The first failed row rolls back every
                            // row already applied in this call.
                            if (!AddOrUpdate(tran, info, false))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged, the transaction is rolled back, and the caller
                        // gets false.
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
