/*
 * Records one privilege card purchase: the customer, the card, the cashier, the purchase time, the
 * payment method as both a name and a nullable code, and the amount paid. Private fields sit
 * behind pass-through properties, so each value set is returned unchanged. Nothing ties PayMethod
 * to PayMethodCode or PayAmount to any price, so callers must keep them consistent themselves.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购卡
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardSale
    {
        /// <summary>
        /// 主键
        /// </summary>
        private long uid;

        /// <summary>
        /// 用户UID
        /// </summary>
        private long userId;

        /// <summary>
        /// 客户UID
        /// </summary>
        private long customerUid;

        /// <summary>
        /// 优惠卡UID
        /// </summary>
        private long privilegeCardUid;

        /// <summary>
        /// 收银员UID
        /// </summary>
        private long cashierUId;
        /// <summary>
        /// 购买日期时间
        /// </summary>
        private DateTime buyDate;

        /// <summary>
        /// 支付方式
        /// </summary>
        private string payMethod;

        /// <summary>
        /// 支付方式代码
        /// </summary>
        private int? payMethodCode;

        /// <summary>
        /// 支付金额
        /// </summary>
        private decimal payAmount;

        /// <summary>
        /// 记录UID
        /// </summary>
        public long Uid
        {
            get
            {
                return this.uid;
            }

            // Uid is the record key; the setter does not guard against zero or a reused value.
            set
            {
                this.uid = value;
            }
        }

        /// <summary>
        /// 用户UID
        /// </summary>
        public long UserId
        {
            get
            {
                return this.userId;
            }

            // UserId and CustomerUid are separate fields; setting one leaves the other unchanged.
            set
            {
                this.userId = value;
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
        /// 收银员UID
        /// </summary>
        public long CashierUId
        {
            get
            {
                return this.cashierUId;
            }

            // The property is spelled CashierUId, while CustomerPrivilegeCardRefund uses
            // CashierUid, so code copying between the two must name each exactly.
            set
            {
                this.cashierUId = value;
            }
        }

        /// <summary>
        /// 购买日期时间
        /// </summary>
        public DateTime BuyDate
        {
            // Non-nullable, so an unset purchase time reads as DateTime.MinValue.
            get
            {
                return this.buyDate;
            }

            set
            {
                this.buyDate = value;
            }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod
        {
            get
            {
                return this.payMethod;
            }

            // Free text that is not checked against PayMethodCode.
            set
            {
                this.payMethod = value;
            }
        }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int? PayMethodCode
        {
            // Null means no code was given, so comparisons must check HasValue first.
            get
            {
                return this.payMethodCode;
            }

            set
            {
                this.payMethodCode = value;
            }
        }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount
        {
            get
            {
                return this.payAmount;
            }

            // Accepts any decimal, including zero or a negative amount.
            set
            {
                this.payAmount = value;
            }
        }
    }
}
