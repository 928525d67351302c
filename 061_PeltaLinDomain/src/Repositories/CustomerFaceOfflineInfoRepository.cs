/*
 * Stores and reads offline face records for customers in the Private SQLite database, one row per
 * record keyed by uid and grouped by customerUid. Every method opens its own connection through
 * DBConnectionFactory, runs its SQL and disposes the connection before mapping any rows into
 * objects. SQLite errors are caught, logged and turned into false or an empty result, so callers
 * cannot tell a failure from an empty table; other exception types propagate. Removing a
 * customer's records is a soft delete that sets deleted=1, and only GetAll hides such rows.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 顾客个人信息离线信息
    /// </summary>
    public class CustomerFaceOfflineInfoRepository : ICustomerFaceOfflineInfoRepository
    {
        /// <summary>
        /// Writes one record with REPLACE INTO, so a row that conflicts on a primary or unique key
        /// is replaced rather than rejected. Unlike the batch insert, it does not assign a uid when
        /// the value is 0. Returns true when SQLite reports at least one affected row.
        /// </summary>
        public bool AddOrUpdate(CustomerFaceOfflineInfo customerFaceOfflineInfo)
        {
            var res = false;

            var sql = @"REPLACE INTO CustomerFaceOfflineInfo (
                               uid,
                               customerUserId,
                               customerUid,
                               userId,
                               enable,
                               deleted,
                               updateDateTime,
                               faceImageUrl,
                               feature
                           )
                           VALUES(
                               @uid,
                               @customerUserId,
                               @customerUid,
                               @userId,
                               @enable,
                               @deleted,
                               @updateDateTime,
                               @faceImageUrl,
                               @feature
                           );
            ";

            try

            {
                var sqlcom = new System.Data.SQLite.SQLiteParameter[] {
                     new System.Data.SQLite.SQLiteParameter("@uid", customerFaceOfflineInfo.uid)
                     ,new System.Data.SQLite.SQLiteParameter("@customerUserId", customerFaceOfflineInfo.customerUserId)
                     ,new System.Data.SQLite.SQLiteParameter("@customerUid", customerFaceOfflineInfo.customerUid)
                     ,new System.Data.SQLite.SQLiteParameter("@userId", customerFaceOfflineInfo.userId)
                     ,new System.Data.SQLite.SQLiteParameter("@enable", customerFaceOfflineInfo.enable)
                     ,new System.Data.SQLite.SQLiteParameter("@deleted", customerFaceOfflineInfo.deleted)
                     ,new System.Data.SQLite.SQLiteParameter("@updateDateTime", customerFaceOfflineInfo.updateDateTime)
                     ,new System.Data.SQLite.SQLiteParameter("@faceImageUrl", customerFaceOfflineInfo.faceImageUrl)
                     ,new System.Data.SQLite.SQLiteParameter("@feature", customerFaceOfflineInfo.feature)
                 };
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    res = conn.ExecuteNonQuery(sql, sqlcom) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // The failure is only logged, and res keeps its false default.
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增或替换CustomerFaceOfflineInfo失败：" + ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Upserts every record with the same REPLACE INTO statement as AddOrUpdate, all on one
        /// connection, and calls Commit only once, after the whole loop has run. An empty sequence
        /// commits nothing and still returns true.
        /// </summary>
        public bool AddBatchCustomerFaceOfflineInfo(IEnumerable<CustomerFaceOfflineInfo> customerFaceOfflineInfos)
        {
            var res = false;
            var sql = @"REPLACE INTO CustomerFaceOfflineInfo (
                       uid,
                       customerUserId,
                       customerUid,
                       userId,
                       enable,
                       deleted,
                       updateDateTime,
                       faceImageUrl,
                       feature
                   )
                   VALUES(
                       @uid,
                       @customerUserId,
                       @customerUid,
                       @userId,
                       @enable,
                       @deleted,
                       @updateDateTime,
                       @faceImageUrl,
                       @feature
                   );
        ";
            try
            {
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    using (var tran = conn.BeginTransaction())
                    {
                        foreach (var customerFaceOfflineInfo in customerFaceOfflineInfos)
                        {
                            // A uid of 0 is treated as unset and replaced by a newly generated
                            // one. This writes back into the caller's object, so the caller sees
                            // the assigned uid after the call.
                            if (customerFaceOfflineInfo.uid == 0)
                            {
                                customerFaceOfflineInfo.uid = Infrastructure.Data.UIdGenerator.CreateNew();
                            }

                            var sqlcom = new System.Data.SQLite.SQLiteParameter[] {
                                new System.Data.SQLite.SQLiteParameter("@uid", customerFaceOfflineInfo.uid)
                                ,new System.Data.SQLite.SQLiteParameter("@customerUserId", customerFaceOfflineInfo.customerUserId)
                                ,new System.Data.SQLite.SQLiteParameter("@customerUid", customerFaceOfflineInfo.customerUid)
                                ,new System.Data.SQLite.SQLiteParameter("@userId", customerFaceOfflineInfo.userId)
                                ,new System.Data.SQLite.SQLiteParameter("@enable", customerFaceOfflineInfo.enable)
                                ,new System.Data.SQLite.SQLiteParameter("@deleted", customerFaceOfflineInfo.deleted)
                                ,new System.Data.SQLite.SQLiteParameter("@updateDateTime", customerFaceOfflineInfo.updateDateTime)
                                ,new System.Data.SQLite.SQLiteParameter("@faceImageUrl", customerFaceOfflineInfo.faceImageUrl)
                                ,new System.Data.SQLite.SQLiteParameter("@feature", customerFaceOfflineInfo.feature)
                            };
                            // The affected-row count of each statement is ignored. The batch
                            // counts as a success only because no SQLiteException was raised.
                            conn.ExecuteNonQuery(sql, sqlcom);
                        }
                        // An SQLiteException from any row jumps past this Commit to the catch
                        // block, and the transaction is disposed without being committed.
                        tran.Commit();
                        res = true;
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                res = false;
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("批量添加CustomerFaceOfflineInfo失败：" + ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Physically deletes every row, including soft-deleted ones. Returns false on an
        /// SQLiteException, and also when the table was already empty, since zero rows are affected
        /// then.
        /// </summary>
        public bool RemoveAll()
        {
            bool bResult = false;
            string strSql = "DELETE FROM CustomerFaceOfflineInfo";

            try
            {
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    bResult = conn.ExecuteNonQuery(strSql, new System.Data.SQLite.SQLiteParameter[] { }) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除所有CustomerFaceOfflineInfo时失败：" + ex.ToString());
            }

            return bResult;
        }

        /// <summary>
        /// Soft-deletes every record of the customer by setting deleted=1, so the rows stay in the
        /// table. GetByCustomerUid still returns them, while GetAll skips them. Returns false when
        /// no row matched customerUid.
        /// </summary>
        public bool Remove(long customerUid)
        {
            bool bResult = false;
            string strSql = "update  CustomerFaceOfflineInfo set deleted=1 WHERE customerUid = @customerUid";

            try
            {
                var sqlcom = new System.Data.SQLite.SQLiteParameter[] {
                    new System.Data.SQLite.SQLiteParameter("@customerUid", customerUid)
                };
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    bResult = conn.ExecuteNonQuery(strSql, sqlcom) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除CustomerFaceOfflineInfo时失败：" + ex.ToString());
            }

            return bResult;
        }

        /// <summary>
        /// Returns all records for the customer, with no filter on deleted. On an SQLiteException
        /// the initial empty list is returned.
        /// </summary>
        public IEnumerable<CustomerFaceOfflineInfo> GetByCustomerUid(long customerUid)
        {
            var res = new List<CustomerFaceOfflineInfo>() as IEnumerable<CustomerFaceOfflineInfo>;
            var sql = "SELECT * FROM CustomerFaceOfflineInfo WHERE customerUid = @customerUid";

            try
            {
                var sqlcom = new System.Data.SQLite.SQLiteParameter[] {
                    new System.Data.SQLite.SQLiteParameter("@customerUid", customerUid)
                };

                DataTable dt;
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetDataTable(sql, sqlcom);
                }

                // Rows are mapped after the connection is closed, since the DataTable already
                // holds the data that was read.
                res = dt.ToObjects(row => CustomerFaceOfflineInfo.Create(row));
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取CustomerFaceOfflineInfo记录时失败：" + ex.ToString());
            }
            return res;
        }

        public IEnumerable<CustomerFaceOfflineInfo> GetAll()
        {
            var res = new List<CustomerFaceOfflineInfo>() as IEnumerable<CustomerFaceOfflineInfo>;
            // Only rows with deleted=0 are read, so records removed through Remove are left out.
            var sql = "SELECT * FROM CustomerFaceOfflineInfo where deleted=0 ";
            try
            {
                DataTable dt;
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetDataTable(sql);
                }

                res = dt.ToObjects(row => CustomerFaceOfflineInfo.Create(row));
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取所有CustomerFaceOfflineInfo记录时失败：" + ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Pages by distinct customerUid rather than by row. Each page holds up to pageSize
        /// customers plus every record of those customers, sorted by customerUid and then newest
        /// updateDateTime first. pageIndex is 1-based, and countquery, which counts the matching
        /// distinct customers, is handed to GetPageDatasInRanges along with the page query.
        /// </summary>
        public IEnumerable<CustomerFaceOfflineInfo> GetPaged(string keyword, int pageIndex, int pageSize, out int recordCount)
        {
            var res = new List<CustomerFaceOfflineInfo>();
            recordCount = 0;

            // The keyword is spliced into the SQL text. Every occurrence of the word keyword in
            // the template is replaced by the caller's text, with each single quote doubled, and
            // null becomes empty. With an empty keyword the test '' == '' is true, so every
            // customer matches. With "12" the filter becomes customerUid LIKE '%12%' OR
            // faceImageUrl LIKE '%12%'.
            var countsql = @"SELECT DISTINCT(c.customerUid) FROM CustomerFaceOfflineInfo c 
                                WHERE (c.customerUid LIKE '%keyword%' OR c.faceImageUrl LIKE '%keyword%' OR 'keyword' == '') 
                                ORDER BY c.customerUid"
                                    .Replace("keyword", (keyword ?? "").Replace("'", "''"));
            var countquery = $"SELECT COUNT(*) FROM ({countsql}) AS t";

            // The distinct-customer query is reused as an IN subquery with LIMIT and OFFSET. For
            // example, pageIndex 3 and pageSize 20 give OFFSET 40, which selects customers 41 to
            // 60 in customerUid order.
            var sql = $@"SELECT * FROM CustomerFaceOfflineInfo c 
                           WHERE c.customerUid IN ({countsql} LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize})  ORDER BY c.customerUid ASC, c.updateDateTime DESC";

            DataTable dt;
            try
            {
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetPageDatasInRanges(sql, countquery, pageIndex, pageSize, out recordCount);
                }

                res = dt.ToObjects(row => CustomerFaceOfflineInfo.Create(row));
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询CustomerFaceOfflineInfo记录时失败：" + ex.ToString());
            }

            return res;
        }
    }
}
