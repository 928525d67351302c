/*
 * Counts the print tasks in the failed state within a time window on the PeltaLinData database.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PrintHistoryRepository
    {
        /// <summary>Print tasks in the failed state (3) queued between the two times.</summary>
        public int GetFailedTaskCount(DateTime beginDate, DateTime endDate)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // Both bounds are inclusive.
                    var result = connection.ExecuteScalar("SELECT count(*) FROM PrintHistory WHERE State = 3 AND AddQueueTime >= @beginDate AND AddQueueTime <= @endDate",
                        new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
                    // A null or DBNull scalar is read as 0.
                    return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取打印失败任务数", ex);
                // On error the count is 0, the same value as having no failed tasks.
                return 0;
            }
        }
    }
}
