/*
 * Stores a queue of HangOrderOnline records in the PosData database, tracked by completion and
 * retry counters. GetHangOrderOnline hands out one row that is neither complete nor retried five
 * times. The caller then either raises its retry count through UpdateRetryTimes or marks it done
 * through Complete or CompleteByHangOrderUid. DeleteHangorderOnline purges rows that are already
 * complete. Every method opens and disposes its own connection and logs any exception instead of
 * throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class HangOrderOnlineRepository : IHangOrderOnlineRepository
    {
        public HangOrderOnline GetHangOrderOnline() {
            var result = new HangOrderOnline();
            // IFNULL treats missing isComplete and retryTimes as 0, so new rows qualify; a row
            // stops being returned once retryTimes reaches 5.
            var sql = @"SELECT * FROM HangOrderOnline WHERE IFNULL(isComplete,0) <> 1 AND IFNULL(retryTimes,0) < 5";
            try
            {
                DataTable dt;
                using (DBThreadConnection connection = DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosData))
                {
                    dt = connection.GetDataTable(sql);
                }
                // If no row qualifies, FirstOrDefault yields null; if the query throws, the empty
                // object created above is returned instead.
                result = dt.ToObjects<HangOrderOnline>().FirstOrDefault();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetHangOrderOnline时出错："+  ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns true only if a row with this uid existed and was updated.
        /// </summary>
        public bool Complete(long uid)
        {
            var flag = false;
            var sql = @"UPDATE hangOrderOnline SET isComplete = 1 WHERE uid = @uid";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosData))
                {
                    flag = connection.ExecuteNonQuery(sql, new SQLiteParameter("@uid", uid)) > 0;
                }
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("hangOrderOnline更新完成状态时出错：" + ex.ToString());
            }
            return flag;
        }

        /// <summary>
        /// Writes the RetryTimes value carried by the object as is. Any increment must already have
        /// been applied by the caller.
        /// </summary>
        public bool UpdateRetryTimes(HangOrderOnline hangOrderOnline) {
            var flag = false;
            var sql = @"UPDATE hangOrderOnline SET retryTimes = @retryTimes WHERE uid = @uid";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosData))
                {
                    flag = connection.ExecuteNonQuery(sql, new SQLiteParameter("@uid", hangOrderOnline.Uid), new SQLiteParameter("@retryTimes", hangOrderOnline.RetryTimes)) > 0;
                }
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("hangOrderOnline更新重试次数时出错：" + ex.ToString());
            }
            return flag;
        }

        public bool CompleteByHangOrderUid(long hangOrderUid) {
            bool flag = false;
            // Non-positive uids return false without touching the database.
            if (hangOrderUid <= 0) return flag;
            // LIKE matches the uid anywhere in hangOrderUids, so a row listing several uids is
            // completed by any of them.
            var sql = "UPDATE hangOrderOnline SET isComplete = 1 WHERE hangOrderUids LIKE '%" + hangOrderUid + "%'";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosData))
                {
                    flag = connection.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通过hangOrderUid更新hangOrderOnline完成状态时出错：" + ex.ToString());
            }
            return flag;
        }

        /// <summary>
        /// Returns false both when no completed rows exist and when the delete fails.
        /// </summary>
        public bool DeleteHangorderOnline()
        {
            bool flag = false;
            var sql = @"DELETE FROM hangOrderOnline WHERE isComplete = 1";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosData))
                {
                    flag = connection.ExecuteNonQuery(sql) > 0;
                }
                return flag;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DeleteHangorderOnline时出错：" + ex.ToString());
                return false;
            }
           
        }

    }
}
