/*
 * Holds two nullable decimal totals of money used; either may be null when no value is set.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class CustomerMoneyUsedStatistic
    {
        public decimal? totalUsedMoney { get; set; }
        public decimal? totalUsedGiftMoney { get; set; }
    }
}
