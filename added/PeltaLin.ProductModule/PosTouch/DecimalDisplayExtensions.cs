namespace PosTouch
{
    /// <summary>
    /// An amount as the product screens show it (AppConvert's rounding of amounts); the same
    /// extension the till (PosTouch) has, kept internal to this assembly.
    /// </summary>
    internal static class DecimalDisplayExtensions
    {
        public static decimal ToDecimal(this decimal value)
        {
            return AppConvert.ToDecimal(value);
        }
    }
}
