/*
 * Numbers the zero-wiping and rounding modes, with None set to -1.
 */
namespace PeltaLin.Domain.Objects
{
    public enum WipeZeroMode
    {
        None = -1,
        WipeZeroJiao = 0,
        WipeZeroFen = 1,
        /// <summary>
        /// Unnumbered members continue from WipeZeroFen = 1, so RoundingJiao is 2, RoundingFen is 3
        /// and RoundingYuan is 4.
        /// </summary>
        RoundingJiao,
        RoundingFen,
        RoundingYuan,
    }
}
