/*
 * Persists upload payloads for later retry in the offline table RetryUploadData. Add stores a JSON
 * type, JSON content and optional file bytes, stamped with the current local time.
 * GetAllRetryUploadData returns entries with fewer than 24 recorded retries, Update writes back a
 * RetryCount supplied by the caller, and Delete removes one entry by Uid. Each call opens its own
 * connection, and a SQLiteException is logged and reported as false or an empty sequence.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations.AI
{
    public class RetryUploadDataRepository : IRetryUploadDataRepository
    {
        /// <summary>
        /// CreateTime is taken from DateTime.Now at insert time, not from the object. RetryCount is
        /// not part of the insert, so GetAllRetryUploadData reads a missing value as 0 through
        /// ifnull. The result is true only when a row was inserted.
        /// </summary>
        public bool Add(RetryUploadData  retryUploadData)
        {
            bool reuslt = false;
            var strSql = @"INSERT INTO RetryUploadData (
                               Uid,
                               JsonType,
                               JsonContent,
                               CreateTime,
                               FileBytes
                           )
                           VALUES(
                               @Uid,
                               @JsonType,
                               @JsonContent,
                               @CreateTime,
                               @FileBytes
                           );
            ";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    reuslt = connection.ExecuteNonQuery(
                          strSql,
                          new SQLiteParameter("@Uid", retryUploadData.Uid),
                          new SQLiteParameter("@JsonType", retryUploadData.JsonType),
                          new SQLiteParameter("@JsonContent", retryUploadData.JsonContent),
                          new SQLiteParameter("@CreateTime", DateTime.Now),
                          new SQLiteParameter("@FileBytes", retryUploadData.FileBytes)
                          ) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RetryUploadDataRepository 新增Add失败：" + ex.ToString());
            }

            return reuslt;
        }

        /// <summary>
        /// The result is true when a row with that Uid was removed. It is false when none existed,
        /// or when a SQLiteException was caught and logged.
        /// </summary>
        public bool Delete(long uid)
        {
            bool reuslt = false;
            var strSql = @"DELETE FROM RetryUploadData WHERE Uid =@Uid";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    reuslt = connection.ExecuteNonQuery(strSql, new SQLiteParameter("@Uid", uid)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RetryUploadDataRepository删除Delete失败：" + ex.ToString());
            }

            return reuslt;
        }

        /// <summary>
        /// An entry stays eligible while its RetryCount is below 24: a count of 23 is returned, 24
        /// or more is left out, and NULL counts as 0. Excluded rows remain in the table; this
        /// method only hides them.
        /// </summary>
        public IEnumerable<RetryUploadData> GetAllRetryUploadData()
        {
            IEnumerable <RetryUploadData> reuslt = new  RetryUploadData[0] ;
            string sql = @"select * FROM RetryUploadData  where ifnull(RetryCount,0)<24";
            try
            {

                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter() };
                System.Data.DataTable table;
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    table = connection.GetDataTable(sql, parameters);
                }
                // Mapping happens after the connection has been disposed, because the DataTable
                // already holds the rows. On a SQLiteException the empty array created at the top
                // is returned instead.
                return table.ToObjects(row => RetryUploadData.Create(row), true);
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAllRetryUploadData时失败：" + ex.ToString());
            }

            return reuslt;
        }

        /// <summary>
        /// Only RetryCount is written, and it is taken exactly as it appears on the object. The
        /// count is not incremented here, so the caller must raise it before calling. The result is
        /// false when no row has that Uid.
        /// </summary>
        public bool Update(RetryUploadData retryUploadData)
        {
            bool reuslt = false;
            var strSql = @"update  RetryUploadData set RetryCount=@RetryCount where Uid=@Uid ";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    reuslt = connection.ExecuteNonQuery(
                        strSql, 
                        new SQLiteParameter("@Uid", retryUploadData.Uid),
                        new SQLiteParameter("@RetryCount", retryUploadData.RetryCount)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RetryUploadDataRepository 修改Update失败：" + ex.ToString());
            }

            return reuslt;
        }
    }
}
