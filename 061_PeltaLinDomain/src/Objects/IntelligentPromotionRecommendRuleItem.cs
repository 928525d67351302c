/*
 * Holds the identifiers that link a recommendation rule and its owner to a promotion rule and an
 * optional coupon, and builds one item from a DataRow.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 智能促销推荐参数
    /// </summary>
    public class IntelligentPromotionRecommendRuleItem
    {
        /// <summary>
        /// 规则所属用户Id
        /// </summary>
        public int ruleUserId { get; set; }
        /// <summary>
        /// 规则uid
        /// </summary>
        public long ruleUid { get; set; }
        /// <summary>
        /// 促销规则所属用户Id
        /// </summary>
        public int promotionRuleUserId { get; set; }
        /// <summary>
        /// 促销规则uid
        /// </summary>
        public long promotionRuleUid { get; set; }
        /// <summary>
        ///  促销券uid
        /// </summary>
        public long? promotionCouponUid { get; set; }

        /// <summary>
        /// Each value is fetched by a column name spelled exactly like its property, so a renamed
        /// query column must be renamed here too.
        /// </summary>
        public static IntelligentPromotionRecommendRuleItem Create(DataRow row)
        {
            // Only the coupon uid is read as long?, so a row may carry no coupon while the four
            // rule ids are read as plain int or long.
            return new IntelligentPromotionRecommendRuleItem()
            {
                ruleUserId = row.GetValue<int>("ruleUserId"),
                ruleUid = row.GetValue<long>("ruleUid"),
                promotionRuleUserId = row.GetValue<int>("promotionRuleUserId"),
                promotionRuleUid = row.GetValue<long>("promotionRuleUid"),
                promotionCouponUid = row.GetValue<long?>("promotionCouponUid")
            };
        }
    }
}
