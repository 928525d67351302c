using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物卡
    /// </summary>
    [Serializable]
    public class ShoppingCard
    {
        /// <summary>
        /// Uid
        /// </summary>
        public long UId { get; set; }
        /// <summary>
        /// 购物卡规则创建用户
        /// </summary>
        public long ShoppingCardRuleUserId { get; set; }
        /// <summary>
        /// 购物卡规则
        /// </summary>
        public long ShoppingCardRuleUid { get; set; }
        /// <summary>
        /// 购物卡持有人
        /// </summary>
        public long CustomerUid { get; set; }
        /// <summary>
        /// 购物卡余额
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 购买日期
        /// </summary>
        public DateTime PurchaseDateTime { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? ExpireDateTime { get; set; }
        /// <summary>
        /// 购物卡类型
        /// </summary>
        public int CardType { get; set; }
        /// <summary>
        /// 开始使用时间
        /// </summary>
        public DateTime? StartUseDateTime { get; set; }
        /// <summary>
        /// 购物卡创建商家名称
        /// </summary>
        public string createUserCompany { get; set; }
    }
}
