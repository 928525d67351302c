using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物卡规则 (a row of the shoppingCardRule table, read by 033 ShoppingCardRuleService).
    /// </summary>
    [Serializable]
    public class ShoppingCardRule
    {
        /// <summary>
        /// 购物卡规则的唯一ID
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 规则名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 有效天数
        /// </summary>
        public int DurationInDays { get; set; }
        /// <summary>
        /// 是否启用（1 启用）
        /// </summary>
        public int Enable { get; set; }
        /// <summary>
        /// 创建用户
        /// </summary>
        public long UserId { get; set; }
    }
}
