/*
 * Reads service fee configuration from userservicefeeconfig, optionally linked to tables through
 * userservicefeefortable by configUid. Each query runs on its own PeltaLinDb connection, and the
 * rows are mapped to UserServiceFeeConfig objects. Errors are logged and give null or an empty
 * list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ServiceFeeRepository : IServiceFeeRepository
    {
        /// <summary>
        /// Returns the first configuration row with no filter applied, or null when the table is
        /// empty or the query throws.
        /// </summary>
        public UserServiceFeeConfig GetUserServiceFeeConfig()
        {
            string sql = @"SELECT * FROM userservicefeeconfig";

            try
            {
                System.Data.DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql);
                }

                return dataTable.ToObjects<UserServiceFeeConfig>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取门店服务费配置时出错：" + ex.ToString());
            }
            return null;
        }

        public IEnumerable<UserServiceFeeConfig> GetUserServiceFeeConfigsByTableUid(long tableUid)
        {
            List<UserServiceFeeConfig> result = new List<UserServiceFeeConfig>();

            // Keeps configs linked to this table plus every config whose name is NULL, whether
            // linked or not. A NULL-name config linked to several tables yields one row per link.
            string sql = @"SELECT * FROM userservicefeeconfig c LEFT JOIN userservicefeefortable t ON c.uid = t.configUid WHERE t.tableUid = @tableUid OR c.name IS NULL";
            try
            {
                System.Data.DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql, new SQLiteParameter("@tableUid", tableUid));
                }

                result = dataTable.ToObjects<UserServiceFeeConfig>().ToList();
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取门店服务费配置列表时出错：" + ex.ToString());
            }

            return result;
        }

        public IEnumerable<UserServiceFeeConfig> GetUserServiceFeeConfigsByTableUids(IEnumerable<long> tableUids)
        {
            List<UserServiceFeeConfig> result = new List<UserServiceFeeConfig>();

            // Only null is guarded here. The uids are joined straight into the IN list, so [4, 9]
            // gives "IN (4,9)".
            if (tableUids == null)
                return result;

            string sql = @"SELECT * FROM userservicefeeconfig c LEFT JOIN userservicefeefortable t ON c.uid = t.configUid WHERE t.tableUid IN (" + string.Join(",", tableUids) + ") OR c.name IS NULL";
            try
            {
                System.Data.DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql);
                }

                // A config linked to more than one of the given tables yields one object per link,
                // because each join row is mapped separately.
                result = dataTable.ToObjects<UserServiceFeeConfig>().ToList();
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "根据TableUids获取门店服务费配置列表时出错：" + ex.ToString());
            }

            return result;
        }
    }
}
