/*
 * Reads the single intelligent promotion recommend rule and takes no arguments; the interface
 * extends ICacheable and shares that caching contract.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories
{
    public interface IIntelligentPromotionRecommendRuleRepository : ICacheable
    {
        /// <summary>
        /// 查询智能推荐活动配置
        /// </summary>
        /// <returns></returns>
        IntelligentPromotionRecommendRule GetIntelligentPromotionRecommendRule();
    }
}
