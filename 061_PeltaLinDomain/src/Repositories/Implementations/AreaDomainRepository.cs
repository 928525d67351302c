/*
 * Stores and reads area domain settings in the areaDomainConfig table of the PosUserDefaultData
 * SQLite database. AddRange sends a whole batch through one unit of work and calls SaveChanges
 * once, after the last insert. DeleteAll empties the table, and GetAll reads every row ordered by
 * id. GetAreaId reads the area id from one row and keeps it in a static field shared by every
 * instance. Nothing in this class resets that field once it is set. AddRange, DeleteAll and GetAll
 * log any exception and do not rethrow it, while GetAreaId has no catch.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 应用区域Repository实现
    /// </summary>
    public class AreaDomainRepository : IAreaDomainRepository
    {
        /// <summary>
        /// 批量新增应用区域数据
        /// </summary>
        /// <param name="config"></param>
        public void AddRange(IEnumerable<AreaDomainConfig> config)
        {
            // The @Scheme placeholder takes its value from the Protocol property.
            string insertSql = "INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES(@Id, @Areaid, @ContextPath, @ForApiUrl, @Domain, @Port, @Scheme)";
            try
            {
                // Every insert runs on this one unit of work. An exception in any row jumps to the
                // catch before SaveChanges is reached.
                using (var conn = DBConnectionFactory.CreateUintOfWork(Databases.PosUserDefaultData))
                {
                    long id = 0;
                    foreach (var g in config)
                    {
                        id = g.Id;
                        SQLiteParameter[] pTypeInsert = new SQLiteParameter[]{
                                new SQLiteParameter("@Id", g.Id),
                                new SQLiteParameter("@Areaid", g.Areaid),
                                new SQLiteParameter("@ContextPath", g.ContextPath),
                                new SQLiteParameter("@ForApiUrl", g.ForApiUrl),
                                new SQLiteParameter("@Domain", g.Domain),
                                new SQLiteParameter("@Port", g.Port),
                                new SQLiteParameter("@Scheme", g.Protocol),
                                };
                        // Each row gets its own parameter array. An empty config runs no insert,
                        // but SaveChanges is still called.
                        conn.ExecuteCommand(insertSql, pTypeInsert);
                    }
                    conn.SaveChanges();
                }

            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller cannot tell that the batch did not
                // complete.
                LoggerFactory.GetLogger().ErrorAsync($"批量新增区域配置数据时出错：{ex.ToString()}");
            }
        }

        /// <summary>
        /// 删除所有数据
        /// </summary>
        /// <returns></returns>
        public bool DeleteAll()
        {
            // Stays false when an exception is logged and also when the table was already empty.
            // Deleting 3 rows gives 3 > 0, which is true; an empty table gives 0, which is false.
            bool result = false;
            try
            {
                string deleteSql = "DELETE FROM AreaDomainConfig";
                using (var conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    result = conn.ExecuteNonQuery(deleteSql) > 0;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"清除所有区域配置数据时出错：{ex.ToString()}");
            }
            return result;
        }

        /// <summary>
        /// Null until a long areaid has been read. After that it serves every later call from any
        /// instance without querying again.
        /// </summary>
        private static long? areaId;
        /// <summary>
        /// 获取所在区域Id
        /// </summary>
        /// <returns></returns>
        public long GetAreaId()
        {
            if (areaId.HasValue) return areaId.Value;
            // With no ORDER BY, SQLite does not define which row LIMIT 1 picks if rows hold
            // different areaid values.
            string sql = "SELECT areaid FROM AreaDomainConfig limit 1";
            using (var conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
            {
                var obj = conn.ExecuteScalar(sql);
                // An empty table makes ExecuteScalar return null, so 0 is returned and nothing is
                // cached. The next call queries again.
                if (obj is long)
                {
                    areaId = (long)obj;
                    return areaId.Value;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取所有区域配置
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AreaDomainConfig> GetAll()
        {
            // This empty list is what the caller gets when reading or mapping throws.
            IEnumerable<AreaDomainConfig> data = new List<AreaDomainConfig>();
            string sql = "SELECT * FROM AreaDomainConfig ORDER BY id";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    dt = conn.GetDataTable(sql);
                }
                data = dt.ToObjects<AreaDomainConfig>(row => AreaDomainConfig.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"清除所有区域配置数据时出错：{ex.ToString()}");
            }
            return data;
        }
    }
}
