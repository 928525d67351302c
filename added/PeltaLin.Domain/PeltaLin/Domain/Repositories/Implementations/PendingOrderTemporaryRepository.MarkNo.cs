/*
 * Reads and deletes held-order drafts for every table that shares a mark number, using a subquery
 * on tableStatus.markNo against the default database. An empty mark number short-circuits both
 * methods before any query. Drafts are stored as JSON in the Detail column; the read returns the
 * newest non-empty one, deserialised into PendingOrderExtend.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using Objects;
    using Infrastructure.Extensions;
    using Infrastructure.Data;
    using Infrastructure.Data.Log;

    public partial class PendingOrderTemporaryRepository
    {
        /// <summary>
        /// The latest draft of the tables under the mark number (tableStatus.markNo); an empty object when there
        /// is none or the read fails, as <see cref="GetPendingOrderExtendFromTemporary"/>.
        /// </summary>
        public PendingOrderExtend GetPendingOrderExtendFromTemporaryByMarkNo(string markNo)
        {
            // Starts as an empty object, so callers get an empty object rather than null on every
            // path.
            var pendingOrderLiteInfo = new PendingOrderExtend();
            if (string.IsNullOrEmpty(markNo))
            {
                return pendingOrderLiteInfo;
            }
            // Sorting by updatedDateTime descending puts the newest draft first.
            var sql = @"SELECT * FROM pendingOrderTemporary WHERE tableStatusUid IN (SELECT uid FROM tableStatus WHERE markNo = @markNo) ORDER BY updatedDateTime DESC";
            try
            {
                using (var connnection = DBConnectionFactory.Create())
                {
                    DataTable data = connnection.GetDataTable(sql, new[] { new SQLiteParameter("@markNo", markNo) });
                    // Drafts with an empty Detail are skipped. For example, if the newest draft is
                    // empty and the one before has JSON, the older one is used.
                    var pendingOrderTemporary = data.ToObjects<PendingOrderTemporary>().FirstOrDefault(o => !string.IsNullOrEmpty(o.Detail));
                    if (pendingOrderTemporary != null)
                    {
                        // Detail holds the draft as JSON. A parse failure lands in the catch, and
                        // the empty object is returned.
                        pendingOrderLiteInfo = Infrastructure.Data.JsonHelper.ToObject<PendingOrderExtend>(pendingOrderTemporary.Detail);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据联台号获取挂单暂存数据时出错", ex);
            }
            return pendingOrderLiteInfo;
        }

        /// <summary>
        /// Deletes the drafts of the tables under the mark number; false when none was deleted or the delete
        /// failed.
        /// </summary>
        public bool DeleteByMarkNo(string markNo)
        {
            // An empty mark number returns false without a delete, since it would name no tables.
            if (string.IsNullOrEmpty(markNo))
            {
                return false;
            }
            bool result = false;
            var sql = @"DELETE FROM pendingOrderTemporary WHERE tableStatusUid IN (SELECT uid FROM tableStatus WHERE markNo = @markNo)";
            try
            {
                using (var connnection = DBConnectionFactory.Create())
                {
                    // Counts as success only when at least one draft row was removed.
                    result = connnection.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@markNo", markNo) }) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据联台号删除挂单暂存数据时出错", ex);
            }
            return result;
        }
    }
}
