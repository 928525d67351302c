using System.Collections.Generic;
using System.Text;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Half-width ASCII to full-width: the space becomes U+3000, '!'..'~' move by 0xFEE0.
        /// </summary>
        public static string ToSBC(this string input)
        {
            if (input == null)
            {
                return null;
            }
            var builder = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                builder.Append(c == ' ' ? '\u3000' : c > ' ' && c < '\u007f' ? (char)(c + 0xFEE0) : c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Pads on the right to totalWidth columns of a receipt, where a character outside ASCII
        /// (Chinese, full-width) takes two columns; a text already that wide is returned as it is.
        /// </summary>
        public static string PadRightWhileDouble(this string input, int totalWidth)
        {
            input = input ?? string.Empty;
            int width = 0;
            foreach (char c in input)
            {
                width += c > '\u007f' ? 2 : 1;
            }
            return width >= totalWidth ? input : input + new string(' ', totalWidth - width);
        }

        /// <summary>
        /// Full-width to half-width ASCII, the reverse of ToSBC.
        /// </summary>
        public static string ToDBC(this string input)
        {
            if (input == null)
            {
                return null;
            }
            var builder = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                builder.Append(c == '\u3000' ? ' ' : c > '\uFF00' && c < '\uFF5F' ? (char)(c - 0xFEE0) : c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// The items' text joined by separator, e.g. "1, 2, 3".
        /// </summary>
        public static string JoinToString<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }
    }
}
