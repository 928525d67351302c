using System;

namespace PeltaLin.Comm
{
    /// <summary>
    /// Reads numbers out of stored setting texts.
    /// </summary>
    public static class StringConvertExtensions
    {
        /// <summary>
        /// The text as an integer, or defaultValue when it is empty or no integer.
        /// </summary>
        public static int ToInt32(this string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, out value) ? value : defaultValue;
        }
    }
}
