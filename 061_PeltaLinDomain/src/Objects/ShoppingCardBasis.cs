using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物卡兑换额度自定义设置
    /// </summary>
    [Serializable]
    public class ShoppingCardBasis
    {
        /// <summary>
        /// 记录购物卡兑换额度自定义设置的唯一ID
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 购物卡创建用户
        /// </summary>
        public long ShoppingCardRuleUserId { get; set; }
        /// <summary>
        /// 购物卡规则
        /// </summary>
        public long ShoppingCardRuleUid { get; set; }
        /// <summary>
        /// 设置兑换额度的商品类别。
        /// 如该值为-1，则表示全部商品类别均使用该设置。
        /// </summary>
        public long CategoryUid { get; set; }
    }
}
