/*
 * Represents a refund of a purchased privilege card: which card and customer, when, how much, by
 * which cashier and through which payment code, kept in private fields behind plain properties
 * that check nothing.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购卡退还
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardRefund
    {
        /// <summary>
        /// No field has an initializer, so a new refund has zero identifiers, a zero amount and a
        /// zero payment code until each is set.
        /// </summary>
        private long uid;
        private long privilegeCardUid;
        private long customerUid;
        /// <summary>
        /// Non-nullable, so an unset refund time reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime refundDateTime;
        private decimal refundAmount;
        private long cashierUid;
        private int payMethodCode;

        /// <summary>
        /// 记录UID
        /// </summary>
        public long Uid
        {
            get
            {
                return this.uid;
            }
            set
            {
                this.uid = value;
            }
        }
        /// <summary>
        /// 优惠卡UID
        /// </summary>
        public long PrivilegeCardUid
        {
            get
            {
                return this.privilegeCardUid;
            }
            set
            {
                this.privilegeCardUid = value;
            }
        }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long CustomerUid
        {
            get
            {
                return this.customerUid;
            }
            set
            {
                this.customerUid = value;
            }
        }

        /// <summary>
        /// 退还日期时间
        /// </summary>
        public DateTime RefundDateTime
        {
            get
            {
                return this.refundDateTime;
            }
            set
            {
                this.refundDateTime = value;
            }
        }

        /// <summary>
        /// 退还金额
        /// </summary>
        public decimal RefundAmount
        {
            get
            {
                return this.refundAmount;
            }
            // Accepts any decimal; neither its sign nor its size is checked against the amount
            // paid for the card.
            set
            {
                this.refundAmount = value;
            }
        }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long CashierUid
        {
            get
            {
                return this.cashierUid;
            }
            set
            {
                this.cashierUid = value;
            }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PayMethodCode
        {
            get
            {
                return this.payMethodCode;
            }
            // Holds only an int code; unlike CustomerPrivilegeCardSale there is no PayMethod name,
            // and the code cannot be null.
            set
            {
                this.payMethodCode = value;
            }
        }
    }
}
