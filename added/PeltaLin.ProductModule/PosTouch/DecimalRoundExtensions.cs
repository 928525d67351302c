using System;

namespace PosTouch
{
    /// <summary>
    /// A price rounded to the given decimals (the goods-received screen's buy prices to 3 places),
    /// half away from zero as the till rounds amounts.
    /// </summary>
    internal static class DecimalRoundExtensions
    {
        public static decimal Round(this decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
