/*
 * Stores three host timestamps as DateTime tick counts in rows of the systemSetting table, each
 * row keyed by one of the private id constants: the sync time, the last table-log upload time and
 * the cluster-mode sync time. Each key has an Add method that inserts the row, an Update method
 * that overwrites its value, and a GetXByInit method that reads it and, when no row is found,
 * inserts one holding 0 and returns DateTime.MinValue. Parameterless overloads open their own host
 * connection with CreateHostConn(0) and dispose it afterwards; the ISQLExecutor overloads run on a
 * connection or transaction the caller supplies. Only the sync time has a combined save that falls
 * back from update to insert.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// The id constants are static and only read, so every instance targets the same three
    /// systemSetting rows.
    /// </summary>
    public class SystemSettingClientService : BaseDataService
    {
        #region 常量

        /// <summary>
        /// 上传和获取OffDevice的TableLog的最后上传时间戳
        /// </summary>
        private static string SyncTime = "HostSyncTime";

        /// <summary>
        /// Log最后上传时间
        /// </summary>
        private static string LogLastTime = "HostLogLastTime";

        /// <summary>
        /// clusterSyncTime
        /// </summary>
        private static string ClusterSyncTime = "HostClusterSyncTime";

        #endregion

        #region SyncTime

        /// <summary>
        /// Upserts the sync time: UPDATE runs first, and only when it changes no row is the row
        /// inserted; both statements run on one connection without a transaction.
        /// </summary>
        public void SaveSyncTime(long ticks)
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                bool result = UpdateSyncTime(conn, ticks);
                if (!result)
                {
                    // An update count of 0 means the HostSyncTime row does not exist yet, so it is
                    // created here with the same ticks.
                    AddSyncTime(conn, ticks);
                }
            }
        }

        /// <summary>
        /// 添加主机同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ticks">主机服务时间</param>
        /// <returns></returns>
        public bool AddSyncTime(ISQLExecutor conn, long ticks)
        {
            string sql = "INSERT INTO systemSetting (id,value,remark) VALUES (@id,@value,@remark)";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", SyncTime),
                CreateHostDbParameter("@value", ticks),
                CreateHostDbParameter("@remark", "主分机同步时间戳"));
            // True when at least one row was inserted.
            return result > 0;
        }

        /// <summary>
        /// 修改主机同步时间
        /// </summary>
        /// <param name="ticks">主机服务时间</param>
        /// <returns></returns>
        public bool UpdateSyncTime(long ticks)
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return UpdateSyncTime(conn, ticks);
            }
        }

        /// <summary>
        /// 修改主机同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ticks">主机服务时间</param>
        /// <returns></returns>
        public bool UpdateSyncTime(ISQLExecutor conn, long ticks)
        {
            string sql = "UPDATE systemSetting SET value=@value WHERE id=@id";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", SyncTime),
                CreateHostDbParameter("@value", ticks));
            // False means no row with this id exists, which SaveSyncTime uses to decide to insert.
            return result > 0;
        }

        /// <summary>
        /// 初始化主机同步时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetSyncTimeByInit()
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return GetSyncTimeByInit(conn);
            }
        }

        /// <summary>
        /// 初始化主机同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <returns></returns>
        public DateTime GetSyncTimeByInit(ISQLExecutor conn)
        {
            string sql = "SELECT value FROM systemSetting WHERE id=@id";
            DataTable dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@id", SyncTime));
            // A missing row maps to -1, and GetValue is also given -1 as its fallback for the
            // value column.
            long value = dataTable.Rows.Count <= 0 ? -1 : dataTable.FirstOrDefault(row => row.GetValue("value", -1L));
            // When no value was found, a row holding 0 is created so that later Update calls have
            // a row to change, and the caller gets DateTime.MinValue.
            if (value == -1)
            {
                AddSyncTime(conn, 0);
                return DateTime.MinValue;
            }
            else if (value == 0)
            {
                // A stored 0 also maps to DateTime.MinValue, so callers cannot tell a newly
                // created row from one never updated.
                return DateTime.MinValue;
            }
            else
            {
                // Any other value is read as ticks; a DateTime saved by its Ticks comes back equal
                // here with Kind Unspecified, while a negative value other than -1 makes the
                // constructor throw ArgumentOutOfRangeException.
                return new DateTime(value);
            }
        }

        #endregion

        #region LogLastTime

        /// <summary>
        /// 修改本机桌台操作记录最后上传时间
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public bool UpdateLogLastTime(long ticks)
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return UpdateLogLastTime(conn, ticks);
            }
        }

        /// <summary>
        /// 修改本机桌台操作记录最后上传时间
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public bool UpdateLogLastTime(ISQLExecutor conn, long ticks)
        {
            string sql = "UPDATE systemSetting SET value=@value WHERE id=@id";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", LogLastTime),
                CreateHostDbParameter("@value", ticks));
            // No method here inserts on a failed update, so this returns false until
            // GetLogLastTimeByInit or AddLogLastTime has created the HostLogLastTime row.
            return result > 0;
        }

        /// <summary>
        /// 初始化本地主机同步时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetLogLastTimeByInit()
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return GetLogLastTimeByInit(conn);
            }
        }

        /// <summary>
        /// 初始化本地主机同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <returns></returns>
        public DateTime GetLogLastTimeByInit(ISQLExecutor conn)
        {
            string sql = "SELECT value FROM systemSetting WHERE id=@id";
            DataTable dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@id", LogLastTime));
            // Same missing, zero and ticks mapping as GetSyncTimeByInit, applied to the
            // HostLogLastTime row.
            long value = dataTable.Rows.Count <= 0 ? -1 : dataTable.FirstOrDefault(row => row.GetValue("value", -1L));
            if (value == -1)
            {
                // Creating the row with 0 lets a later UpdateLogLastTime succeed instead of
                // affecting no rows.
                AddLogLastTime(conn, 0);
                return DateTime.MinValue;
            }
            else if (value == 0)
            {
                return DateTime.MinValue;
            }
            else
            {
                return new DateTime(value);
            }
        }

        /// <summary>
        /// 添加本机桌台操作记录最后上传时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ticks">上传时间</param>
        /// <returns></returns>
        public bool AddLogLastTime(ISQLExecutor conn, long ticks)
        {
            string sql = "INSERT INTO systemSetting (id,value,remark) VALUES (@id,@value,@remark)";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", LogLastTime),
                CreateHostDbParameter("@value", ticks),
                CreateHostDbParameter("@remark", "本地主机批量上传桌台操作记录时间戳"));
            // True when the row was inserted.
            return result > 0;
        }
        #endregion

        #region ClusterSyncTime

        /// <summary>
        /// 添加集群模式同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ticks">同步时间</param>
        /// <returns></returns>
        public bool AddClusterSyncTime(ISQLExecutor conn, long ticks)
        {
            string sql = "INSERT INTO systemSetting (id,value,remark) VALUES (@id,@value,@remark)";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", ClusterSyncTime),
                CreateHostDbParameter("@value", ticks),
                CreateHostDbParameter("@remark", "本地主机集群模式同步时间戳"));
            // Called by GetClusterSyncTimeByInit with 0 when the HostClusterSyncTime row is
            // missing.
            return result > 0;
        }

        /// <summary>
        /// 修改集群模式同步时间
        /// </summary>
        /// <param name="ticks">同步时间</param>
        /// <returns></returns>
        public bool UpdateClusterSyncTime(long ticks)
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return UpdateClusterSyncTime(conn, ticks);
            }
        }

        /// <summary>
        /// 修改集群模式同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ticks">同步时间</param>
        /// <returns></returns>
        public bool UpdateClusterSyncTime(ISQLExecutor conn, long ticks)
        {
            string sql = "UPDATE systemSetting SET value=@value WHERE id=@id";
            int result = conn.ExecuteNonQuery(sql,
                CreateHostDbParameter("@id", ClusterSyncTime),
                CreateHostDbParameter("@value", ticks));
            // Returns false until the HostClusterSyncTime row exists, since nothing here falls
            // back to an insert.
            return result > 0;
        }

        /// <summary>
        /// 初始化集群模式同步时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetClusterSyncTimeByInit()
        {
            using (ConnectionWrapper conn = CreateHostConn(0))
            {
                return GetClusterSyncTimeByInit(conn);
            }
        }

        /// <summary>
        /// 初始化集群模式同步时间
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <returns></returns>
        public DateTime GetClusterSyncTimeByInit(ISQLExecutor conn)
        {
            string sql = "SELECT value FROM systemSetting WHERE id=@id";
            DataTable dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@id", ClusterSyncTime));
            // Same mapping as the other two readers: a missing row inserts 0 and yields
            // DateTime.MinValue, a stored 0 yields DateTime.MinValue, and any other value is read
            // as ticks.
            long value = dataTable.Rows.Count <= 0 ? -1 : dataTable.FirstOrDefault(row => row.GetValue("value", -1L));
            if (value == -1)
            {
                AddClusterSyncTime(conn, 0);
                return DateTime.MinValue;
            }
            else if (value == 0)
            {
                return DateTime.MinValue;
            }
            else
            {
                return new DateTime(value);
            }
        }
        #endregion
    }
}
