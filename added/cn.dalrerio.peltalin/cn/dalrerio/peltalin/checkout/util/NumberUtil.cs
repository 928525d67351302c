using System;
using System.Threading;

namespace cn.dalrerio.peltalin.checkout.util
{
    /// <summary>
    /// Number helpers of the checkout library.
    /// </summary>
    public static class NumberUtil
    {
        private static long lastUid;

        /// <summary>
        /// A money amount rounded to 2 decimal places, halves away from zero (1.005 gives 1.01);
        /// no amount (null) is 0.
        /// </summary>
        public static decimal getMoneyAfterRound(decimal? money)
        {
            return Math.Round(money ?? 0M, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A unit price rounded like money, to 2 decimal places, halves away from zero; no price is 0.
        /// </summary>
        public static decimal getPriceAfterRound(decimal? price)
        {
            return Math.Round(price ?? 0M, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A new uid for a basket line that has none: the current time in ticks, raised past the
        /// last uid given so that two calls never give the same value.
        /// </summary>
        public static long createUid()
        {
            while (true)
            {
                long last = Interlocked.Read(ref lastUid);
                long next = Math.Max(DateTime.Now.Ticks, last + 1);
                if (Interlocked.CompareExchange(ref lastUid, next, last) == last)
                {
                    return next;
                }
            }
        }
    }
}
