using System;

namespace PosTouch
{
    /// <summary>
    /// Weight unit conversion for the scale (held in no part; only what callers use): the
    /// electronic scale reports kilograms, a weighed product is sold in its own unit.
    /// </summary>
    public static class ConversionHelper
    {
        /// <summary>
        /// The scale's weight in kilograms expressed in <paramref name="unitName"/> (克/g, 斤, 两,
        /// 磅/lb; kilograms and any other unit stay as they are), rounded to 3 decimals.
        /// </summary>
        public static decimal GetConversionQty(decimal weightInKilograms, string unitName)
        {
            decimal factor;
            switch ((unitName ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "g":
                case "克":
                    factor = 1000m;
                    break;
                case "斤":
                    factor = 2m;
                    break;
                case "两":
                    factor = 20m;
                    break;
                case "lb":
                case "磅":
                    factor = 1m / 0.45359237m;
                    break;
                default:
                    factor = 1m;
                    break;
            }
            return Math.Round(weightInKilograms * factor, 3);
        }
    }
}
