using System;

namespace cn.dalrerio.peltalin.checkout.util
{
    /// <summary>
    /// Number helpers of the checkout library.
    /// </summary>
    public static class NumberUtil
    {
        /// <summary>
        /// A money amount rounded to 2 decimal places, halves away from zero (1.005 gives 1.01);
        /// no amount (null) is 0.
        /// </summary>
        public static decimal getMoneyAfterRound(decimal? money)
        {
            return Math.Round(money ?? 0M, 2, MidpointRounding.AwayFromZero);
        }
    }
}
