/*
 * Tracks web order refund status entries, each a uid with an optional time, in the offline table
 * webOrderRefundStatus. Add inserts one entry, and GetCount counts only entries whose dateTime
 * lies after SQLite's current time. Delete clears the whole table. Add and Delete log and rethrow
 * failures, while GetCount logs and returns 0.
 */
namespace PeltaLin.Domain.Repositories.Implementations.Orders
{
    using Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using System;
    using System.Data.SQLite;
    using System.Linq;

    public class WebOrderRefundStatusRepository : IWebOrderRefundStatus
    {
        /// <summary>
        /// A null dateTime is stored as NULL. Such a row is never counted by GetCount, because
        /// comparing NULL with the current time is never true.
        /// </summary>
        public bool Add(long uid, DateTime? dateTime)
        {
            var result = false;
            var strSql = "INSERT INTO webOrderRefundStatus ( uid, dateTime) VALUES ( @uid, @dateTime)";
            
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    result = connection.ExecuteNonQuery(
                        strSql,
                        new SQLiteParameter("@uid", uid),
                        new SQLiteParameter("@dateTime", dateTime)
                        ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增网单退款状态失败：" + ex.ToString());
                throw ex;
            }

            return result;
        }

        public int GetCount()
        {
            int count = 0;
            // SQLite evaluates datetime('now') in UTC and compares it with the stored dateTime
            // value. Only entries that sort after that moment are counted.
            var strSql = "SELECT count(*) as count FROM webOrderRefundStatus where dateTime>datetime('now') ";

            try
            {
                System.Data.DataTable table;
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    table = connection.GetDataTable(strSql);
                }

             
                // count(*) always yields exactly one row, even on an empty table, so Rows[0]
                // exists whenever the query succeeded.
                count =Convert.ToInt32(table.Rows[0]["count"]);

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取网单退款数量时出错：" + ex.ToString());
            }

            return count;
        }

        /// <summary>
        /// Removes every row regardless of uid or time. The result is false when the table was
        /// already empty.
        /// </summary>
        public bool Delete()
        {
            bool result = false;
            var strSql = "delete from webOrderRefundStatus";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    result = connection.ExecuteNonQuery(strSql) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除网单退款状态失败：" + ex.ToString());
                throw ex;
            }

            return result;
        }
    }
}
