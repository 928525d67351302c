namespace PeltaLin.Domain.Objects
{
    using System;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// 会员余额使用日志
    /// </summary>
    [Serializable]
    public class CustomerBalanceUsedLog
    {
        /// <summary>
        /// Uid
        /// </summary>
        public int id
        {
            get; set;
        }

        public long userId
        {
            get; set;
        }

        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid
        {
            get; set;
        }

        /// <summary>
        /// 小票Uid，productOrderId优先使用该参数
        /// </summary>
        public long ticketUid
        {
            get; set;
        }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime datetime
        {
            get; set;
        }
        /// <summary>
        /// 操作类型：1：扣款，2：退货退款归还使用金额
        /// </summary>
        public int operateType
        {
            // Takes 1 for a deduction or 2 for money returned by a refund; the derived before
            // amounts below add the used amount for a deduction and subtract it for a refund.
            get; set;
        }

        /// <summary>
        /// 实际扣除使用金额时间
        /// </summary>
        public DateTime realSubstractUsedMoneyDatetime
        {
            get; set;
        }

        /// <summary>
        /// 交易订单Id
        /// </summary>
        public long productOrderId
        {
            get; set;
        }

        /// <summary>
        /// 交易订单号
        /// </summary>
        public string productOrderNo
        {
            get; set;
        }

        /// <summary>
        /// 支付Id
        /// </summary>
        public long productOrderPayInfoId
        {
            get; set;
        }

        public long selfserviceOrderId
        {
            get; set;
        }

        public long selfserviceOrderPayInfoId
        {
            get; set;
        }

        public long hangOrderTempPayInfoItemId
        {
            get; set;
        }

        /// <summary>
        /// 使用的总余额
        /// </summary>
        public decimal usedMoney
        {
            get; set;
        }

        /// <summary>
        /// 使用的赠送金
        /// </summary>
        public decimal usedGiftMoney
        {
            get; set;
        }

        /// <summary>
        /// 使用的现金余额
        /// </summary>
        public decimal usedCustomerMoney
        {
            get
            {
                // The cash part is the total minus the gift part, e.g. 30 used with 10 gift gives
                // 20 cash.
                return this.usedMoney - this.usedGiftMoney;
            }
        }

        /// <summary>
        /// 扣款后的余额
        /// </summary>
        public decimal afterUsedMoney
        {
            get; set;
        }

        /// <summary>
        /// 扣款后的赠送金
        /// </summary>
        public decimal afterUsedGiftMoney
        {
            get; set;
        }

        /// <summary>
        /// 扣款后的现金余额
        /// </summary>
        public decimal afterCustomerMoney
        {
            get
            {
                // E.g. 50 left with 15 gift gives 35 cash after the deduction.
                return this.afterUsedMoney - this.afterUsedGiftMoney;
            }
        }

        /// <summary>
        /// 扣款前的余额
        /// </summary>
        public decimal beforeUsedMoney
        {
            get
            {
                // For a deduction the balance before is after plus used, e.g. 50 + 30 = 80; this
                // assumes usedMoney is stored as a positive amount.
                return this.operateType == 2 ? this.afterUsedMoney - this.usedMoney : this.afterUsedMoney + this.usedMoney;
            }
        }

        /// <summary>
        /// 扣款前的赠送余额
        /// </summary>
        public decimal beforeUsedGiftMoney
        {
            get
            {
                // E.g. 15 + 10 = 25 gift before the deduction.
                return this.operateType == 2 ? this.afterUsedGiftMoney - this.usedGiftMoney : this.afterUsedGiftMoney + this.usedGiftMoney;
            }
        }

        /// <summary>
        /// 扣款前的现金余额
        /// </summary>
        public decimal beforeCustomerMoney
        {
            get
            {
                // E.g. 35 + 20 = 55, which also equals 80 - 25, so the before figures agree with
                // each other.
                return this.operateType == 2 ? this.afterCustomerMoney - this.usedCustomerMoney : this.afterCustomerMoney + this.usedCustomerMoney;
            }
        }
    }
}
