/*
 * Records one shopping card transaction: the balances left after it and the amounts taken from the
 * ordinary and gift balances. The two before-balances are not stored. They are computed on each
 * read from the after-balance and the used amount, so they are only right while both stored values
 * describe the same transaction.
 */
using PeltaLin.Infrastructure.Extensions;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 充值卡交易记录
    /// </summary>
    [Serializable]
    public class ShoppingCardUsage
    {
        /// <summary>
        /// 余额
        /// </summary>
        public decimal afterUsedBalance
        {
            get;
            set;
        }

        /// <summary>
        /// 赠送余额
        /// </summary>
        public decimal afterUsedGiftBalance
        {
            get;
            set;
        }
        /// <summary>
        /// 客户编号
        /// </summary>
        public long customerUid
        {
            get;
            set;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public long id
        {
            get;
            set;
        }

        /// <summary>
        /// 操作类型，1：充值，2：结算
        /// </summary>
        public int operateType
        {
            get;
            set;
        }
        /// <summary>
        /// 充值卡标识符
        /// </summary>
        public long shoppingCardUid
        {
            get;
            set;
        }
        /// <summary>
        /// 订单号
        /// </summary>
        public long ticketUid
        {
            get;
            set;
        }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal useBalance
        {
            get;
            set;
        }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal useGiftBalance
        {
            get;
            set;
        }
        /// <summary>
        /// 交易时间
        /// </summary>
        public DateTime useDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 消费前的余额
        /// </summary>
        public decimal beforeUsedBalance
        {
            // Adds the used amount back whatever the operateType: after 80 and used 20 gives 100.
            // With no setter, this value can't be assigned directly.
            get
            {
                return this.afterUsedBalance + this.useBalance;
            }
        }
        /// <summary>
        /// 消费前的赠送余额
        /// </summary>
        public decimal beforeUsedGiftBalance
        {
            // Same rule for the gift balance: after 5 and used 15 gives 20.
            get
            {
                return this.afterUsedGiftBalance + this.useGiftBalance;
            }
        }

    }
}
