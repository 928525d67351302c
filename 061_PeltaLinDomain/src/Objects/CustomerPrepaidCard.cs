/*
 * Holds one prepaid card record in private fields exposed through plain get/set properties. No
 * property checks or changes its value, so the object only carries balance, card number and
 * password, rule and owner identifiers between callers. Because the type is marked [Serializable],
 * runtime serialization works on the private fields, so renaming a field changes the serialized
 * form even when the property name stays the same.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户预付费卡
    /// </summary>
    [Serializable]
    public class CustomerPrepaidCard
    {
        /// <summary>
        /// 激活日期时间
        /// </summary>
        private DateTime? activateDateTime;
        /// <summary>
        /// 余额
        /// </summary>
        private decimal balance;
        /// <summary>
        /// 归属用户ID
        /// </summary>
        private long belongUserId;
        /// <summary>
        /// 卡号
        /// </summary>
        private string cardNumber;
        /// <summary>
        /// 卡密码
        /// </summary>
        private string cardPassword;
        /// <summary>
        /// 创建日期时间
        /// </summary>
        private DateTime? createDateTime;
        /// <summary>
        /// 可用标志
        /// </summary>
        private int enable;
        /// <summary>
        /// ID
        /// </summary>
        private long id;
        /// <summary>
        /// 身份证号码
        /// </summary>
        private string idNumber;
        /// <summary>
        /// 最后使用者ID
        /// </summary>
        private long logUid;
        /// <summary>
        /// 最后使用者用户ID
        /// </summary>
        private long logUserId;
        /// <summary>
        /// 所属规则ID
        /// </summary>
        private long ruleUid;
        /// <summary>
        /// 所属规则用户ID
        /// </summary>
        private long ruleUserId;
        /// <summary>
        /// 账户ID
        /// </summary>
        private long uid;
        /// <summary>
        /// 账户用户ID
        /// </summary>
        private long userId;
        /// <summary>
        /// Backs CusomterUid; a new instance starts at 0, which that property's own note reads as
        /// no linked customer.
        /// </summary>
        private long customerUid;

        /// <summary>
        /// 激活日期时间
        /// </summary>
        public DateTime? ActivateDateTime
        {
            // Returns null until a value is set, since the backing field is a nullable DateTime.
            get
            {
                return this.activateDateTime;
            }
            set
            {
                this.activateDateTime = value;
            }
        }

        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            get
            {
                return this.balance;
            }
            // Accepts any decimal, including zero or a negative amount; nothing compares it with
            // the previous balance.
            set
            {
                this.balance = value;
            }
        }

        /// <summary>
        /// 归属用户ID
        /// </summary>
        public long BelongUserId
        {
            get
            {
                return this.belongUserId;
            }
            set
            {
                this.belongUserId = value;
            }
        }
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber
        {
            get
            {
                // Null until assigned, so callers reading a fresh card must handle a missing card
                // number.
                return this.cardNumber;
            }
            set
            {
                this.cardNumber = value;
            }
        }

        /// <summary>
        /// 卡密码
        /// </summary>
        public string CardPassword
        {
            get
            {
                return this.cardPassword;
            }
            // Stores the value exactly as given, with no trimming or other change in this class.
            set
            {
                this.cardPassword = value;
            }
        }
        /// <summary>
        /// 创建日期时间
        /// </summary>
        public DateTime? CreateDateTime
        {
            // Null on a new instance, like ActivateDateTime; the two dates are set independently
            // and no order between them is enforced.
            get
            {
                return this.createDateTime;
            }
            set
            {
                this.createDateTime = value;
            }
        }

        /// <summary>
        /// 可用标志
        /// </summary>
        public int Enable
        {
            // Plain int flag; the property does not restrict it to any set of values.
            get
            {
                return this.enable;
            }
            set
            {
                this.enable = value;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public long Id
        {
            // Id and Uid are separate fields, so setting one leaves the other unchanged.
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// 身份证号码
        /// </summary>
        public string IdNumber
        {
            get
            {
                return this.idNumber;
            }
            set
            {
                this.idNumber = value;
            }
        }

        /// <summary>
        /// 最后使用者ID
        /// </summary>
        public long LogUid
        {
            // LogUid and LogUserId are set independently; nothing here keeps the pair consistent.
            get
            {
                return this.logUid;
            }
            set
            {
                this.logUid = value;
            }
        }

        /// <summary>
        /// 最后使用者用户ID
        /// </summary>
        public long LogUserId
        {
            get
            {
                return this.logUserId;
            }
            set
            {
                this.logUserId = value;
            }
        }
        /// <summary>
        /// 所属规则ID
        /// </summary>
        public long RuleUid
        {
            // RuleUid and RuleUserId are likewise independent and must both be set to identify the
            // rule.
            get
            {
                return this.ruleUid;
            }
            set
            {
                this.ruleUid = value;
            }
        }

        /// <summary>
        /// 所属规则用户ID
        /// </summary>
        public long RuleUserId
        {
            get
            {
                return this.ruleUserId;
            }
            set
            {
                this.ruleUserId = value;
            }
        }

        /// <summary>
        /// 账户ID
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
        /// 账户用户ID
        /// </summary>
        public long UserId
        {
            // UserId and BelongUserId are distinct fields; setting one does not copy into the
            // other.
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        /// <summary>
        /// 用户UID，当为0时表示未关联用户
        /// </summary>
        public long CusomterUid
        {
            get
            {
                // Reads the customerUid field, so the property name CusomterUid and the field name
                // differ; code that maps by name must use each exactly as written.
                return this.customerUid;
            }
            set
            {
                this.customerUid = value;
            }
        }
    }
}
