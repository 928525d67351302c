namespace PosTouch
{
    /// <summary>Text helpers of the print templates.</summary>
    internal static class StringExtensions
    {
        /// <summary>Whether the text is all digits (a barcode typed rather than a name).</summary>
        internal static bool IsNumber(this string text)
        {
            return !string.IsNullOrEmpty(text) && System.Linq.Enumerable.All(text, char.IsDigit);
        }

        /// <summary>The number without trailing zeros of its decimals ("12.50" gives "12.5", "3.00" gives "3").</summary>
        internal static string TrimZero(this string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('.') < 0)
            {
                return text;
            }
            return text.TrimEnd('0').TrimEnd('.');
        }
    }
}
