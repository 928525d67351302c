using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The wipe-zero amounts of an order (WipeZeroViewModel): what dropping the fen, jiao, yuan or
    /// ten-yuan digits of the amount takes off, and the amount the store's wipe-zero mode takes off
    /// (a rounding mode can give a negative amount, which adds to the order). Held in no part:
    /// written from its caller and the names of WipeZeroMode. The MEDIAN* and THREE_HALF_DOWN modes
    /// are named but their rules are given nowhere, so they take nothing off.
    /// </summary>
    internal static class PeltaLinMath
    {
        /// <summary>抹分: what is below one jiao.</summary>
        public static decimal GetTruncateFen(decimal amount) => amount - TruncateTo(amount, 0.1m);

        /// <summary>抹角: what is below one yuan.</summary>
        public static decimal GetTruncateJiao(decimal amount) => amount - TruncateTo(amount, 1m);

        /// <summary>抹元: what is below ten yuan.</summary>
        public static decimal GetTruncateYuan(decimal amount) => amount - TruncateTo(amount, 10m);

        /// <summary>抹十元: what is below a hundred yuan.</summary>
        public static decimal GetTruncateTenYuan(decimal amount) => amount - TruncateTo(amount, 100m);

        /// <summary>The amount the wipe-zero mode takes off the order amount.</summary>
        public static decimal GetWipeZero(decimal amount, WipeZeroMode mode)
        {
            switch (mode)
            {
                case WipeZeroMode.WipeZeroLi:
                    return amount - TruncateTo(amount, 0.01m);
                case WipeZeroMode.WipeZeroFen:
                    return GetTruncateFen(amount);
                case WipeZeroMode.WipeZeroJiao:
                    return GetTruncateJiao(amount);
                case WipeZeroMode.WipeZeroYuan:
                    return GetTruncateYuan(amount);
                case WipeZeroMode.WipeZeroTenYuan:
                    return GetTruncateTenYuan(amount);
                case WipeZeroMode.RoundingFen:
                    return amount - RoundTo(amount, 0.1m);
                case WipeZeroMode.RoundingJiao:
                    return amount - RoundTo(amount, 1m);
                case WipeZeroMode.RoundingYuan:
                    return amount - RoundTo(amount, 10m);
                default:
                    return 0m;
            }
        }

        private static decimal TruncateTo(decimal amount, decimal unit) => Math.Truncate(amount / unit) * unit;

        private static decimal RoundTo(decimal amount, decimal unit) => Math.Round(amount / unit, MidpointRounding.AwayFromZero) * unit;
    }
}
