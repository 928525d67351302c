using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 储值卡、折扣卡、次卡、礼品卡
    /// 方便管理界面及面板统一操作（在储值卡管理接口中维护，同时在此数小类中维护个保持相似逻辑）
    /// 储值卡抽象
    /// </summary>
    public class PrepaidCardDto
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long UId { get; set; }

        /// <summary>
        /// 规则UID
        /// </summary>
        public long PrepaidCardRuleUid { get; set; }

        /// <summary>
        /// 从原始储值卡中消费的金额，同一时间一张储值卡只允许有一个同款规则（也可以通过限制同一时间用一张储值卡支付只能消费一个消费项）
        /// </summary>
        public decimal UseAmount { set; get; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 是否生效：-1-未激活 1-已激活 0-停用
        /// field Enable
        /// </summary>
        public int Enable { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public System.DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 激活日期
        /// </summary>
        public System.DateTime ActivateDateTime { get; set; }

        /// <summary>
        /// The rule object itself, alongside PrepaidCardRuleUid. Both are kept so the rule can be
        /// used without looking it up again.
        /// </summary>
        public PrepaidCardRule PrepaidCardRule { get; set; }

        /// <summary>
        /// 可选择扣费项规则被选中的适用项，保留原始设计
        /// </summary>
        public IEnumerable<PrepaidCardProductSelectionRuleItem> SelectionRuleItems { get; set; }

        /// <summary>
        /// Uid of the card's owner.
        /// </summary>
        public long CustomerUid { get; set; }

        /// <summary>
        /// The card's password (empty when the card has none); the payment asks for it before the card pays.
        /// </summary>
        public string Password { get; set; }
    }
}
