namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 添菜规则中的商品列表
    /// </summary>
    [Serializable]
    public class RestaurantOpenTableProduct
    {
        /// <summary>
        /// 规则对应用户Id
        /// </summary>
		public long RuleUserId { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        public long RuleUid { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 用餐类型
        /// </summary>
        public int? DishType { get; set; }

        /// <summary>
        /// 商品对应用户Id
        /// </summary>
        public long? PromotionRuleUserId { get; set; }

        /// <summary>
        /// 促销规则Id
        /// </summary>
        public long PromotionRuleUid { get; set; }
    }
}
