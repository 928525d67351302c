/*
 * Loads the active (status = 1) rule row for a given rule type and keeps the last rule found in a
 * static single-entry cache. That cache is shared by all instances, and a lookup for another rule
 * type replaces it. RefreshCache empties the cache, so the next lookup reads the database again.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 开单号查看Repository
    /// </summary>
    public class UserBrandNoRuleRepository : IUserBrandNoRuleRepository, ICacheable
    {
        /// <summary>
        /// 缓存项
        /// </summary>
        private static Tuple<short, UserBrandNoRule> cacheItem = null;
        /// <summary>
        /// 获取开单号查看配置信息
        /// </summary>
        /// <returns>查看配置信息</returns>
        public UserBrandNoRule GetBrandNoRule(short ruleType)
        {
            // The cached rule is returned only when it was loaded for the same ruleType.
            var cached = cacheItem; if (cached != null && cached.Item1 == ruleType) return cached.Item2;
            UserBrandNoRule model = null;
            // Only rows with status 1 for the requested ruleType are read. If several match, the
            // first row returned is used.
            var selectSql = SqlStatements.Select("*").From("userBrandNoRule").Where("ruleType = @ruleType").Where("status = 1");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dt = conn.GetDataTable(selectSql, new SQLiteParameter("ruleType", ruleType));
                }

                model= dt.FirstOrDefault(row => UserBrandNoRule.Create(row));
                // A rule type with no active rule clears the cache, so that type is queried again
                // on every call. A thrown error skips this line, leaving the cache as it was, and
                // the method returns null.
                cacheItem = model == null ? null : Tuple.Create(ruleType, model);

            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取UserBrandNoRule出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// 刷新配置缓存
        /// </summary>
        /// <param name="syncEntityName">配置表名称（不分大小写）|如果参数为 null 则清理所有此接口缓存</param>
        public void RefreshCache(string syncEntityName)
        {
            // The argument is never examined, so every refresh clears the cached rule whatever
            // entity name is passed.
            cacheItem = null;
        }     
    }
}
