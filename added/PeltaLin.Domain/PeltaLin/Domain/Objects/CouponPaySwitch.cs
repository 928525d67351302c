using System;
using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A common-coupon pay method (row of couponPaySwitch): its pay method code, the name shown,
    /// whether it is enabled (null counts as enabled) and its sub number (2 marks a channel that
    /// gets no tab of its own in fast coupon scanning).
    /// </summary>
    [Serializable]
    public class CouponPaySwitch
    {
        public int PaymethodCode { get; set; }
        public string ShowName { get; set; }
        public int? Enable { get; set; }
        public int PaySubNumber { get; set; }

        /// <summary>
        /// Position in the payment list (column orderNum, as customPaymethod has); null places it after the ordered ones.
        /// </summary>
        public int? orderNum { get; set; }

        internal static CouponPaySwitch Create(DbDataReader row)
        {
            return new CouponPaySwitch
            {
                PaymethodCode = row.GetValue("paymethodCode", 0),
                ShowName = row.GetValue<string>("showName", null),
                Enable = row.GetValue<int?>("enable", null),
                PaySubNumber = row.GetValue("paySubNumber", 0),
                orderNum = row.GetValue<int?>("orderNum", null),
            };
        }
    }
}
