/*
 * Adds, reads and modifies promotion rules, with lookups by uid, coupon uid, product or scale use.
 * It extends ICacheable.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories
{
    public interface IPromotionRuleRepository: ICacheable
    {
        /// <summary>
        /// unitOfWork is optional, so a caller can pass an ISqliteUnitOfWork or leave it out.
        /// </summary>
        bool AddPromotionRule(PromotionRule promotionRule, ISqliteUnitOfWork unitOfWork = null);
        /// <summary>
        /// The list variant has no unit-of-work parameter.
        /// </summary>
        bool AddPromotionRuleList(List<PromotionRule> promotionRuleList);

        PromotionRule GetPromotionRuleByUId(long uId);
        IEnumerable<PromotionRule> GetPromotionRuleByIds(List<long> uIds);

        bool ModifyPromotionRule(PromotionRule pRule);

        /// <summary>
        /// Keyed by product uid, it returns a nullable decimal, so a caller must handle null.
        /// </summary>
        decimal? GetPromotionProductDiscountByUId(long productUid);

        IEnumerable<PromotionRule> GetPromotionRuleByPromotionCouponUIds(List<long> uIds);

        IEnumerable<PromotionRule> GetPromotionRuleForScale();

        /// <summary>
        /// 获取全部的捆绑商品优惠规则
        /// </summary>
        /// <returns></returns>
        IEnumerable<PromotionRule> GetAllPromotionRule();
    }
}
