/*
 * Reads the recommendation rule from the Indicator database and keeps the result in one static
 * field, shared by all instances and guarded by a single lock. RefreshCache resets the field so
 * that the next read queries again.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 智能促销推荐规则
    /// </summary>
    public class IntelligentPromotionRecommendRuleRepository : IIntelligentPromotionRecommendRuleRepository, ICacheable
    {
        private static IntelligentPromotionRecommendRule intelligentPromotionRecommendRuleCache = null;
        private static object intelligentPromotionRecommendRuleCacheSyncState = new object();

        /// <summary>
        /// 获取智能促销推荐规则（单例，唯一条记录）
        /// </summary>
        public IntelligentPromotionRecommendRule GetIntelligentPromotionRecommendRule()
        {
            try
            {
                lock (intelligentPromotionRecommendRuleCacheSyncState)
                {
                    // A null field means "not loaded", so when the query yields null, every later
                    // call queries the database again.
                    if (intelligentPromotionRecommendRuleCache != null)
                        return intelligentPromotionRecommendRuleCache;

                    // No WHERE or ORDER BY is used, so if the table holds several rows, the row
                    // chosen depends on the order in which SQLite returns them.
                    var statementText = "SELECT * FROM intelligentPromotionRecommendRule";
                    DataTable dt;

                    using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                    {
                        dt = conn.GetDataTable(statementText);
                    }

                    var result = dt.FirstOrDefault((DataRow row) => IntelligentPromotionRecommendRule.Create(row), true);
                    intelligentPromotionRecommendRuleCache = result;

                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 刷新缓存
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            lock (intelligentPromotionRecommendRuleCacheSyncState)
            {
                // The argument is ignored, and resetting the field to null makes the next
                // GetIntelligentPromotionRecommendRule call query the database.
                intelligentPromotionRecommendRuleCache = null;
            }
        }
    }
}
