/*
 * Stores tableStatusLock rows with physical deletes and no del flag; the caller sets the
 * timestamps, which are written as given. Add, Update, AddOrUpdate and Remove run on an executor
 * the caller passes. AddRange applies a whole sync payload in one transaction: either it replaces
 * the table's contents or it applies deletes and upserts. Its connection comes from
 * CreateHostConn(0) rather than a per-user one.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System.Collections.Generic;
using System.Linq;
using System;
using PeltaLin.Domain.Objects;
using System.Data.Common;

namespace PeltaLin.HostExtension.DataServices
{
    public class TableStatusLockClientService : BaseDataService
    {
        public DbParameter[] CreateParameters(TableStatusLock data, String suff = "")
        {
            return new DbParameter[]{ CreateHostDbParameter("@uid" + suff,data.Uid,false),
			CreateHostDbParameter("@userId" + suff,data.UserId,false),
			CreateHostDbParameter("@tableStatusUid" + suff,data.TableStatusUid,false),
			CreateHostDbParameter("@tableUid" + suff,data.TableUid,false),
			CreateHostDbParameter("@deviceId" + suff,data.DeviceId),
			CreateHostDbParameter("@cashierUid" + suff,data.CashierUid,false),
			CreateHostDbParameter("@lockDateTime" + suff,data.LockDateTime,false),
			CreateHostDbParameter("@createDateTime" + suff,data.CreateDateTime,false),
			CreateHostDbParameter("@updateDateTime" + suff,data.UpdateDateTime,false)
			};
        }

        public Boolean Add(ISQLExecutor conn, TableStatusLock data)
        {
            String sql = @"INSERT INTO tableStatusLock (uid,userId,tableStatusUid,tableUid,deviceId,cashierUid,lockDateTime,createDateTime,updateDateTime)
                                  VALUES (@uid,@userId,@tableStatusUid,@tableUid,@deviceId,@cashierUid,@lockDateTime,@createDateTime,@updateDateTime);";

            var i = conn.ExecuteNonQuery(sql, CreateParameters(data));

            return i > 0;
        }

        /// <summary>
        /// Matches on userId and uid and leaves createDateTime unchanged. It returns false when no
        /// row matched, which AddOrUpdate relies on.
        /// </summary>
        public Boolean Update(ISQLExecutor conn, TableStatusLock data)
        {
            String sql = @"UPDATE tableStatusLock SET tableStatusUid=@tableStatusUid,tableUid=@tableUid,deviceId=@deviceId,cashierUid=@cashierUid,lockDateTime=@lockDateTime,
                   updateDateTime=@updateDateTime WHERE userId=@userId AND uid=@uid ";

            var i = conn.ExecuteNonQuery(sql, CreateParameters(data));

            return i > 0;
        }

        /// <summary>
        /// Not scoped by userId; every row with a listed uid is deleted.
        /// </summary>
        public Boolean Remove(ISQLExecutor conn, IEnumerable<long> uids)
        {
            String sql = @"DELETE FROM tableStatusLock WHERE uid in (@uids)";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@uids", uids)) > 0;
        }

        /// <summary>
        /// Looks up by tableStatusUid, not uid, and maps the first row found.
        /// </summary>
        public TableStatusLock Get(ISQLExecutor conn, Int32 userId, long tableStatusUid)
        {
            String sql = @"SELECT * FROM tableStatusLock WHERE userId=@userId AND tableStatusUid=@tableStatusUid ";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid));

            return dt.FirstOrDefault(o => TableStatusLock.Create(o));
        }

        public Boolean AddOrUpdate(ISQLExecutor conn, TableStatusLock data)
        {
            // Inserts only when the update matched no row.
            return Update(conn, data) ? true : Add(conn, data);
        }

        public bool AddRange(bool isFullSync, IEnumerable<TableStatusLock> tableStatusLocks, IEnumerable<long> deleteUids)
        {
            using (var conn = CreateHostConn(0))
            {
                using (var transaction = conn.BeginTransaction())
                {
                    try
                    {
                        // A full sync clears the whole table and bulk-inserts the payload.
                        // deleteUids is not used in this branch.
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(String.Format("全量更新客户端TableStatusLock数据"));
                            if (tableStatusLocks == null)
                            {
                                // A null payload becomes an empty list, so the table is cleared
                                // and no rows are offered to BatchAdd.
                                tableStatusLocks = new List<TableStatusLock>();
                            }

                            string deletesql = "delete from tableStatusLock";

                            // The row count is not checked, so an already empty table does not
                            // stop the sync.
                            transaction.ExecuteNonQuery(deletesql);

                            if (!BatchAdd<TableStatusLock>(transaction, "tableStatusLock", tableStatusLocks, CreateParameters))
                            {
                                transaction.Rollback();
                                return false;
                            }

                        }
                        else
                        {
                            // Incremental sync deletes first and upserts afterwards. A uid in both
                            // lists therefore ends up present with the new values.
                            if (deleteUids != null && deleteUids.Any())
                            {
                                string deleteSql = "delete from tableStatusLock where uid in (@uids)";
                                transaction.ExecuteNonQuery(deleteSql, CreateHostDbParameter("@uids", deleteUids));
                            }

                            if (tableStatusLocks != null && tableStatusLocks.Any())
                            {

                                foreach (var tableStatusLock in tableStatusLocks)
                                {
                                    if (!AddOrUpdate(transaction, tableStatusLock))
                                    {
                                        // Rolling back here also undoes the deletes made earlier
                                        // in this transaction.
                                        transaction.Rollback();
                                        return false;
                                    }
                                }
                            }

                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);

                        // Any exception rolls back the full or incremental change as a unit and
                        // returns false.
                        transaction.Rollback();
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
