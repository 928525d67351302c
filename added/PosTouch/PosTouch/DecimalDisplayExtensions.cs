namespace PosTouch
{
    /// <summary>
    /// An amount as the till's screens show it (AppConvert's rounding of amounts).
    /// </summary>
    public static class DecimalDisplayExtensions
    {
        public static decimal ToDecimal(this decimal value)
        {
            return AppConvert.ToDecimal(value);
        }
    }
}
