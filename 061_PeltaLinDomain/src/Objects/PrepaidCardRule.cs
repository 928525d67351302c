/*
 * Data record for a prepaid card rule: face value, an optional deposit, sale price, an optional
 * validity window, integer flags for enabling, in-shop sale and payment password checks, and a
 * customer discount flag. It has no logic; enjoyCustomerDiscount defaults to true, and every other
 * property starts at its type's default.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预付卡充值规则
    /// </summary>
    [Serializable]
    public partial class PrepaidCardRule
    {
        public long uid
        {
            get;
            set;
        }
        public string name
        {
            get;
            set;
        }
        /// <summary>
        /// 卡面额
        /// </summary>
        public decimal cardAmount
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, unlike cardAmount and sellPrice, so a rule may carry no deposit value at all.
        /// </summary>
        public decimal? depositAmount
        {
            get;
            set;
        }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal sellPrice
        {
            get;
            set;
        }
        public DateTime? beginDateTime
        {
            get;
            set;
        }
        /// <summary>
        /// 卡有效期
        /// </summary>
        public DateTime? endDateTime
        {
            get;
            set;
        }
        public int enable
        {
            get;
            set;
        }
        public DateTime dateTime
        {
            get;
            set;
        }
        /// <summary>
        /// 是否门店可售
        /// </summary>
        public int sellInRShop
        {
            get;
            set;
        }
        public int posPayCheckPwd
        {
            get;
            set;
        }
        public bool enjoyCustomerDiscount { get; set; } = true;
    }
}
