/*
 * Stores intelligent promotion recommend rule items, each keyed by a rule user id and a rule uid.
 * It queries them by rule, by promotion rule or by promotion coupon. Only the single-item add
 * accepts an optional ISqliteUnitOfWork, so a caller can bundle that insert with other SQLite
 * work. The list add, modify and delete calls take no unit of work. The interface extends
 * ICacheable, so implementations share that caching contract.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IIntelligentPromotionRecommendRuleItemRepository : ICacheable
    {
        /// <summary>
        /// 新增智能推荐活动配置
        /// </summary>
        /// <param name="ruleItem"></param>
        /// <returns></returns>
        bool AddIntelligentPromotionRecommendRuleItem(IntelligentPromotionRecommendRuleItem ruleItem, ISqliteUnitOfWork unitOfWork = null);

        /// <summary>
        /// Adds many items in one call; unlike the single-item add, it has no unit-of-work
        /// parameter.
        /// </summary>
        bool AddIntelligentPromotionRecommendRuleItemList(List<IntelligentPromotionRecommendRuleItem> ruleItems);

        /// <summary>
        /// 查询智能推荐活动配置
        /// </summary>
        /// <param name="ruleUserId"></param>
        /// <returns></returns>
        IntelligentPromotionRecommendRuleItem GetIntelligentPromotionRecommendRuleItem(int ruleUserId, long ruleUid);

        /// <summary>
        /// 查询智能推荐活动配置
        /// </summary>
        /// <param name="ruleUid"></param>
        /// <returns></returns>
        IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByRuleUid(long ruleUid);

        /// <summary>
        /// 查询包含满减活动的智能推荐活动配置
        /// </summary>
        /// <param name="promotionRuleUid"></param>
        /// <returns></returns>
        IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByPromotionRuleUid(long promotionRuleUid);

        /// <summary>
        /// 查询包含券活动的智能推荐活动配置
        /// </summary>
        /// <param name="promotionCouponUid"></param>
        /// <returns></returns>
        IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByPromotionCouponUid(long promotionCouponUid);

        /// <summary>
        /// 修改智能推荐活动配置
        /// </summary>
        /// <param name="ruleItem"></param>
        /// <returns></returns>
        bool ModifyIntelligentPromotionRecommendRuleItem(IntelligentPromotionRecommendRuleItem ruleItem);

        /// <summary>
        /// Deletes the one item keyed by both rule user id and rule uid, the same pair that
        /// GetIntelligentPromotionRecommendRuleItem looks up.
        /// </summary>
        bool DeleteIntelligentPromotionRecommendRuleItem(int ruleUserId, long ruleUid);

        /// <summary>
        /// Deletes every item under a rule uid, whatever its rule user id.
        /// </summary>
        bool DeleteIntelligentPromotionRecommendRuleItemsByRuleUid(long ruleUid);

        /// <summary>
        /// Returns all items with no filter.
        /// </summary>
        IEnumerable<IntelligentPromotionRecommendRuleItem> GetAllIntelligentPromotionRecommendRuleItems();

    }
}
