/*
 * Keeps the serviceBell table in step with service-bell records keyed by userId and uid. Add,
 * Update, Get and Remove each run one SQL statement. AddOrUpdate tries an UPDATE first and inserts
 * only when no row matched. AddRange applies either a full replacement or an incremental
 * delete-and-upsert inside one transaction on the connection from CreateHostConn(0). syncCluster
 * upserts one user's records in a transaction. In both batch methods a failed upsert or an
 * exception rolls back and returns false.
 */
using System;
using System.Linq;
using System.Data.Common;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.DataServices
{
    public class ServiceBellClientService : BaseDataService
    {
        #region CreateParameters

        public DbParameter[] CreateParameters(ServiceBell data, string suff = "")
        {
            return new DbParameter[] {
				CreateHostDbParameter("@uid"+suff, data.Uid),
                    CreateHostDbParameter("@userId"+suff, data.UserId),
                    CreateHostDbParameter("@tableStatusUid" + suff, data.TableStatusUid),
                    CreateHostDbParameter("@tableUid" + suff, data.TableUid),
                    CreateHostDbParameter("@tableNo" + suff, data.TableNo),
                    CreateHostDbParameter("@serviceItems" + suff, data.ServiceItems),
                    CreateHostDbParameter("@syncDateTime" + suff, data.SyncDateTime),
                    CreateHostDbParameter("@createdDateTime"+suff, data.CreatedDateTime),
                    CreateHostDbParameter("@updatedDateTime"+suff, data.UpdatedDateTime)
             };
        }

        #endregion

        #region Base
        public bool Add(ISQLExecutor conn, ServiceBell data)
        {
            var sql = @"INSERT INTO serviceBell (uid,userId,tableStatusUid,tableUid,tableNo,serviceItems,syncDateTime,createdDateTime,updatedDateTime)
                                  VALUES (@uid,@userId,@tableStatusUid,@tableUid,@tableNo,@serviceItems,@syncDateTime,@createdDateTime,@updatedDateTime);";

            var result = conn.ExecuteNonQuery(sql, CreateParameters(data, "")) > 0;
            return result;
        }

        /// <summary>
        /// Matches on both userId and uid, and returns false when no row matched. AddOrUpdate
        /// treats that false as "insert instead".
        /// </summary>
        public bool Update(ISQLExecutor conn, ServiceBell data)
        {
            var sql = @"UPDATE serviceBell SET tableStatusUid=@tableStatusUid,tableUid=@tableUid,tableNo=@tableNo,serviceItems=@serviceItems,syncDateTime=@syncDateTime,
                   updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid ";
            var result = conn.ExecuteNonQuery(sql, CreateParameters(data, "")) > 0;
            return result;
        }

        public ServiceBell Get(ISQLExecutor conn, int userId, long uid)
        {
            var sql = "SELECT * FROM serviceBell WHERE userId=@userId AND uid=@uid";
            var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", uid));
            var data = dataTable.FirstOrDefault(o => ServiceBell.Create(o));
            return data;
        }

        public bool Remove(ISQLExecutor conn, IEnumerable<long> uids)
        {
            var sql = @"delete from serviceBell where uid in (@uids)";
            var result = conn.ExecuteNonQuery(sql, CreateHostDbParameter("@uids", uids)) > 0;

            return result;
        }

        public bool AddOrUpdate(ISQLExecutor conn, ServiceBell config)
        {
            if (!Update(conn, config))
            {
                return Add(conn, config);
            }
            return true;
        }
        #endregion

        #region remove
        /// <summary>
        /// Full sync empties the entire serviceBell table on this connection, not only one user's
        /// rows, then batch-inserts the given list; a null list leaves the table empty. Incremental
        /// sync deletes deleteUids first, then upserts each record.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<ServiceBell> serviceBells, IEnumerable<long> deleteUids)
        {
            using (var conn = CreateHostConn(0))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端ServiceBell数据"));

                            if (serviceBells == null)
                            {
                                serviceBells = new List<ServiceBell>();
                            }

                            var sql = @"delete from serviceBell";
                            // The delete's row count is not checked; an already empty table is
                            // fine here.
                            tran.ExecuteNonQuery(sql);

                            if (!BatchAdd(tran, "serviceBell", serviceBells, CreateParameters))
                            {
                                // Rolling back also restores the rows removed by the delete above.
                                tran.Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            if (deleteUids != null && deleteUids.Any())
                            {
                                var sql = @"delete from serviceBell where uid in (@uids)";
                                tran.ExecuteNonQuery(sql, CreateHostDbParameter("@uids", deleteUids));
                            }

                            if (serviceBells != null && serviceBells.Any())
                            {
                                foreach (var item in serviceBells)
                                {
                                    if (!AddOrUpdate(tran, item))
                                    {
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }
                        // The commit happens only after every step has succeeded, so readers never
                        // see a half-applied batch.
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// A null or empty list returns true without opening a connection. Unlike AddRange, nothing
        /// is deleted here.
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<ServiceBell> serviceBells)
        {
            if (serviceBells == null || !serviceBells.Any())
            {
                return true;
            }
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var item in serviceBells)
                        {
                            if (!AddOrUpdate(tran, item))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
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
