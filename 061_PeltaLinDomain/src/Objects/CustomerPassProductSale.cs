/*
 * Holds one serializable record of a pass-product sale to a customer: the sale and customer IDs,
 * the staff member who charged it, the cashier station, the buy date and validity dates, the
 * remaining uses, and the payment method and amount. Every property only stores or returns its
 * value. No validation or derived logic lives here, so nothing constrains ranges, dates or
 * consistency between fields.
 */
using PeltaLin.UIKit;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Runtime serialization of a [Serializable] type is driven by field names, so renaming the
    /// private fields breaks reading data that was serialized earlier.
    /// </summary>
    [Serializable]
    public class CustomerPassProductSale
    {
        private long uid;
        private long userId;
        private long chargeUserId;
        private long customerUid;
        private long passProductUid;
        private long cashierUId;
        private DateTime buyDate;
       

        
        /// <summary>
        /// A plain int with no bound checks, so zero or negative counts are accepted as set.
        /// </summary>
        private int availableTimes;
        private string payMethod;
        /// <summary>
        /// Stored independently of payMethod; nothing here keeps the code and the text in step.
        /// </summary>
        private int payMethodCode;
        /// <summary>
        /// Decimal keeps currency amounts exact, with no floating-point rounding.
        /// </summary>
        private decimal payAmount;

        public long Uid
        {
            get
            {
                return uid;
            }
            set
            {
                uid = value;
            }
        }

        public long UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// 充值的员工UID
        /// </summary>
        public long ChargeUserId
        {
            get
            {
                return chargeUserId;
            }
            set
            {
                chargeUserId = value;
            }
        }

        public long CustomerUid
        {
            get
            {
                return customerUid;
            }
            set
            {
                customerUid = value;
            }
        }

        public long PassProductUid
        {
            get
            {
                return passProductUid;
            }
            set
            {
                passProductUid = value;
            }
        }

        /// <summary>
        ///   销售时所在收银机的UID
        /// </summary>
        public long CashierUId
        {
            get
            {
                return cashierUId;
            }
            set
            {
                cashierUId = value;
            }
        }

        public DateTime BuyDate
        {
            get
            {
                return buyDate;
            }
            set
            {
                buyDate = value;
            }
        }

        /// <summary>
        /// Nullable, unlike BuyDate, so "no expiry" is represented as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> ExpireDate { get; set; }

        /// <summary>
        /// 次卡生效时间
        /// </summary>
        public Nullable<DateTime> ValidStartTime { get; set; }

        public Int32 AvailableTimes
        {
            get
            {
                return availableTimes;
            }
            set
            {
                availableTimes = value;
            }
        }

        public String PayMethod
        {
            get
            {
                return payMethod;
            }
            set
            {
                payMethod = value;
            }
        }

        public Int32 PayMethodCode
        {
            get
            {
                return payMethodCode;
            }
            set
            {
                payMethodCode = value;
            }
        }

        /// <summary>
        /// Accepts any value, including zero or negative amounts.
        /// </summary>
        public Decimal PayAmount
        {
            get
            {
                return payAmount;
            }
            set
            {
                payAmount = value;
            }
        }
    }
}
