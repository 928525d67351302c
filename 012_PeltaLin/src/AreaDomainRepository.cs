/*
 * Persists the area-domain dispatch table in the local database through DBConnectionFactory.
 * GetAll reads every row ordered by id and maps each with AreaDomainConfig.Create, DeleteAll
 * empties the table, and AddRange inserts rows inside one transaction. AreaDomainServices replaces
 * the table by calling DeleteAll and then AddRange, and reads it back with GetAll. Each method
 * opens and disposes its own connection, and each logs its errors instead of passing them to the
 * caller.
 */
using PeltaLin.WinClient.Common;
using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Infrastructure.Extensions;
using System.Data.Common;

namespace PeltaLin
{
    internal class AreaDomainRepository
    {
        /// <summary>
        /// 批量新增
        /// </summary>
        /// <param name="config"></param>
        internal void AddRange(IEnumerable<AreaDomainConfig> config)
        {
            // The scheme column receives AreaDomainConfig.Protocol, matching the "scheme" column
            // that AreaDomainConfig.Create reads back.
            string sql = @"INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES(@Id, @Areaid, @ContextPath, @ForApiUrl, @Domain, @Port, @Scheme)";
            try
            {
                using (DbConnection conn = DBConnectionFactory.Create())
                {
                    // All inserts share one ReadCommitted transaction, so a failure on any row
                    // rolls back the rows inserted before it and leaves the table as it was.
                    using (var tran = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            foreach (var item in config)
                            {
                                var parameters = new DbParameter[]
                                {
                                    DBConnectionFactory.CreateDbParameter("@Id",item.Id),
                                    DBConnectionFactory.CreateDbParameter("@Areaid",item.Areaid),
                                    DBConnectionFactory.CreateDbParameter("@ContextPath",item.ContextPath),
                                    DBConnectionFactory.CreateDbParameter("@ForApiUrl",item.ForApiUrl),
                                    DBConnectionFactory.CreateDbParameter("@Domain",item.Domain),
                                    DBConnectionFactory.CreateDbParameter("@Port",item.Port),
                                    DBConnectionFactory.CreateDbParameter("@Scheme",item.Protocol),
                                };

                                var cmd = tran.SetCommand(sql, parameters);
                                cmd.ExecuteNonQuery();
                            }
                            tran.Commit();
                        }
                        catch
                        {
                            tran.Rollback();
                            // The rethrow only reaches the outer catch, which logs it, so callers
                            // of AddRange cannot tell from the call whether the insert succeeded.
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError("批量新增区域配置数据时出错", ex);
            }
        }

        /// <summary>
        /// 清楚所有区域配置信息
        /// </summary>
        internal bool DeleteAll()
        {
            bool result = false;
            try
            {
                string sql = "DELETE FROM AreaDomainConfig";
                using (DbConnection conn = DBConnectionFactory.Create())
                {
                    var cmd = conn.SetCommand(sql);
                    // Returns true only when at least one row was removed, so clearing an already
                    // empty table returns false, as does any exception.
                    result = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError("清除区域配置数据时出错：", ex);
            }
            return result;
        }

        /// <summary>
        /// 获取区域配置
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<AreaDomainConfig> GetAll()
        {
            IEnumerable<AreaDomainConfig> result = new List<AreaDomainConfig>();
            // Without a configured factory, which the ClientEnvironment constructor sets, an empty
            // list is returned and no connection is attempted.
            if (DBConnectionFactory.ConnectionFactory == null)
            {
                LogHelper.LogError("DBConnectionFactory is null!");
                return result;
            }
            string sql = "SELECT * FROM AreaDomainConfig ORDER BY id";
            try
            {
                DataTable dt;
                using (DbConnection conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql);
                }
                // On any failure, result stays the empty list created above, so a failed read
                // yields an empty list.
                result = dt.ToObjects(o => AreaDomainConfig.Create(o), true);
            }
            catch (Exception ex)
            {
                LogHelper.LogError("获取区域配置数据时出错：", ex);
            }
            return result;
        }
    }
}
