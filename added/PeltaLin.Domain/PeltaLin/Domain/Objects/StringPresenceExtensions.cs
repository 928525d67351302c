namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The presence test 061 ThirdCouponServices writes as text.IsNotEmpty().
    /// </summary>
    public static class StringPresenceExtensions
    {
        /// <summary>True when the text is neither null nor empty.</summary>
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
