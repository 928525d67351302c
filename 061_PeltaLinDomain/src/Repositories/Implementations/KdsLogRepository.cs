/*
 * Writes records to the KdsLog table of the Databases.KDS database and deletes old ones.
 * SaveKdsLog first asks ISystemServices to create that database if it is missing and then inserts
 * one row, while DeleteHistoryLog assumes the database already exists. Both return true only when
 * at least one row was affected, and they log any exception through LoggerFactory instead of
 * throwing.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using System;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class KdsLogRepository : IKdsLogRepository
    {
        /// <summary>
        /// 保持美食送菜日志
        /// </summary>
        /// <param name="kdsLog"></param>
        /// <returns></returns>
        public bool SaveKdsLog(KdsLog kdsLog)
        {
            //判断是否已经初始化
            ISystemServices isystem = InstanceFactory.GetObject<ISystemServices>();
            // Runs on every save so that the insert has a database to write to. This call and the
            // lookup above sit outside the try, so their failures reach the caller.
            isystem.IfNotExitCreateDB(Databases.KDS);

            string query = @"INSERT INTO KdsLog(beginTime, sentTime, endTime, state, kdsDeviceName, kdsContent, kdsIp) 
                VALUES (@beginTime, @sentTime, @endTime, @state, @kdsDeviceName, @kdsContent, @kdsIp)";
            bool result = false;
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.KDS))
                {
                    // A stored row counts 1 and makes the result true. An exception leaves it
                    // false.
                    result = dbConn.ExecuteNonQuery(query, new SQLiteParameter("@beginTime", kdsLog.BeginTime)
                                                      , new SQLiteParameter("@sentTime", kdsLog.SentTime)
                                                      , new SQLiteParameter("@endTime", kdsLog.EndTime)
                                                      , new SQLiteParameter("@state", kdsLog.State)
                                                      , new SQLiteParameter("@kdsDeviceName", kdsLog.KdsDeviceName)
                                                      , new SQLiteParameter("@kdsContent", kdsLog.KdsContent)
                                                      , new SQLiteParameter("@kdsIp", kdsLog.KdsIp)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加Kds日志时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 删除历史Kds历史日志
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public bool DeleteHistoryLog(int days)
        {
            // days is used as a signed SQLite date modifier, so -30 gives DATE('now', '-30 day')
            // and deletes rows whose beginTime date is before that day. Only dates are compared,
            // not times, and a positive value moves the cutoff into the future.
            string dayStr = days.ToString() + " day";
            string query = @"DELETE FROM KdsLog WHERE DATE(beginTime) < DATE('now', '" + dayStr + "')";
            bool result = false;
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.KDS))
                {
                    // False also means that no row was old enough to delete, not only that an
                    // error occurred.
                    result = dbConn.ExecuteNonQuery(query) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除历史Kds日志时出错！", ex);
            }

            return result;
        }
    }
}
