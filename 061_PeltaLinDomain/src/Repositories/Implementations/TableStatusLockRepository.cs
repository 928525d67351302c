/*
 * Answers lock questions about offline table statuses by reading the local tablestatuslock table
 * keyed by tableStatusUid. Each method opens its own connection and catches every exception,
 * logging it without rethrowing. On failure each returns a different default: true from IsLock, a
 * new empty TableStatusLock from the single lookup, and an empty list from the batch lookup.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 离线桌台状态锁台实现类
    /// </summary>
    public class TableStatusLockRepository : ITableStatusLockRepository
    {
        /// <summary>
        /// 判断tablestatus是否锁台
        /// </summary>
        /// <param name="tableStatusUid">tablestatus标识</param>
        /// <returns>是否锁台，true-是，false-否</returns>
        public bool IsLock(long tableStatusUid)
        {
            var sql = "SELECT * FROM tablestatuslock WHERE tableStatusUid = @tableStatusUid";
            try
            {
                using (var dtc = DBConnectionFactory.Create())
                {
                    var dt = dtc.GetDataTable(sql, new System.Data.SQLite.SQLiteParameter("@tableStatusUid", tableStatusUid));
                    // Any row for the uid counts as locked; on error the table is reported as
                    // locked.
                    return dt?.Rows?.Count > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("判断tablestatus是否锁台失败！", e);
                return true;
            }
        }

        public TableStatusLock GetTableStatusLock(long tableStatusUid)
        {
            // This new instance is returned only when the query throws. When the query succeeds
            // with no matching row, FirstOrDefault replaces it with null.
            TableStatusLock result = new TableStatusLock();
            string sql = "SELECT * FROM tableStatusLock WHERE tableStatusUid = @tableStatusUid";
            try
            {
                using (DBThreadConnection dtc = DBConnectionFactory.Create())
                {
                    var dt = dtc.GetDataTable(sql, new System.Data.SQLite.SQLiteParameter("@tableStatusUid", tableStatusUid));
                    result = dt.ToObjects(o => TableStatusLock.CreateForClient(o)).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUid获取tableStatusLock时出错！", e);
            }
            return result;
        }

        public IEnumerable<TableStatusLock> GetTableStatusLocks(IEnumerable<long> tableStatusUids)
        {
            IEnumerable<TableStatusLock> result = new List<TableStatusLock>();
            // The uids are joined into the SQL text, so no parameters are passed to GetDataTable.
            string sql = "SELECT * FROM tableStatusLock WHERE tableStatusUid IN (" + string.Join(",", tableStatusUids.ToArray()) + ")";
            try
            {
                using (DBThreadConnection dtc = DBConnectionFactory.Create())
                {
                    var dt = dtc.GetDataTable(sql);
                    result = dt.ToObjects(o => TableStatusLock.CreateForClient(o));
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUids获取tableStatusLocks时出错！", e);
            }
            return result;
        }
    }
}
