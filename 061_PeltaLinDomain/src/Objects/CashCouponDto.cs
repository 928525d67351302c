/*
 * Serializable summary of a cash coupon with its name, code, rule uid, price and a validity window
 * whose two ends may each be null.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CashCouponDto 
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public long CashCouponUId { get; set; }

        public DateTime? BeginTime { get; set; }

        public DateTime? EndTime { get; set; }

        public int Flag { get; set; }

        public long ruleUid { get; set; }

        public decimal price { get; set; }
    }
}
