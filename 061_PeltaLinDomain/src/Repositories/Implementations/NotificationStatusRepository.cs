/*
 * Reads and writes per-notification status flags for printed and read in the order database's
 * NotificationStatus table. Each method opens its own connection. Read failures are logged and a
 * default is returned. The update logs SQLite errors and returns false, and it logs and then
 * rethrows any other exception.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public  class NotificationStatusRepository : INotificationStatusRepository
    {
        /// <summary>
        /// 获取所有Message状态列表
        /// </summary>
        public List<NotificationStatus> GetAllNotificationStatus()
        {
            var list = new List<NotificationStatus>();
            string sql = "select * from NotificationStatus";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                list = dt.ToObjects<NotificationStatus>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有notificationStatus时出错：" + ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// 根据uid查询
        /// </summary>
        public NotificationStatus GetNotificationStatusByUid(long uid)
        {
            // Starts as an empty object, so a caught exception returns it rather than null.
            var notificationStatu = new NotificationStatus();
            // The uid argument is matched against the notificationId column.
            string sql = "SELECT * FROM NotificationStatus WHERE notificationId = @notificationId";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql
                        , new SQLiteParameter("@notificationId", uid));
                }
                // When no row has this notificationId, FirstOrDefault gives null. Callers
                // therefore see null for "not found" and an empty object for a failed query.
                notificationStatu = dt.ToObjects<NotificationStatus>(true)?.FirstOrDefault();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通过uid获取notificationStatus时出错：" + ex.ToString());
            }
            return notificationStatu;
        }

        /// <summary>
        /// 添加或者更新未读信息
        /// </summary>
        public bool UpdateNotificationStatus(NotificationStatus status)
        {
            var flag = false;

            // REPLACE removes any row that conflicts on a unique key and then inserts, so one call
            // both adds a new status and overwrites an existing one. Columns not listed are not
            // carried over from the replaced row.
            string sql = @"REPLACE INTO notificationStatus(notificationId, isprint, isread) VALUES (@notificationId, @isprint, @isread)";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    // True when at least one row was affected.
                    flag = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@notificationId", status.NotificationId),
                        new SQLiteParameter("@isprint", status.IsPrint),
                        new SQLiteParameter("@isread", status.IsRead)) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // SQLite errors are logged without being rethrown, and the method returns false.
                LoggerFactory.GetLogger().ErrorAsync("更新NotificationStatus时异常：" + ex.ToString());
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                // Any other exception is logged and rethrown to the caller.
                throw e;
            }

            return flag;
        }
    }
}
