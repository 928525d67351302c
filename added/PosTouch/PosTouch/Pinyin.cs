using System.Text;

namespace PosTouch
{
    /// <summary>
    /// The pinyin initials of a name (the product's search code, e.g. "可乐" gives "KL"): a
    /// Chinese character gives the initial of its GB2312 sound area, a letter or digit is kept
    /// (letters upper-cased), anything else is skipped.
    /// </summary>
    internal static class Pinyin
    {
        // First GB2312 code (first byte * 256 + second byte) of each initial's sound area, A to Z;
        // I, U and V start no area (their entries repeat the next one's start).
        private static readonly int[] AreaStarts =
        {
            45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896,
            50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481
        };

        // End (exclusive) of the last sound area (Z) among the level-1 characters.
        private const int LastAreaEnd = 55290;

        internal static string GetInitials(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var encoding = Encoding.GetEncoding(936);
            var result = new StringBuilder();
            foreach (var c in text)
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        result.Append(char.ToUpperInvariant(c));
                    }
                    continue;
                }

                var bytes = encoding.GetBytes(c.ToString());
                if (bytes.Length != 2)
                {
                    continue;
                }
                var code = bytes[0] * 256 + bytes[1];
                for (var i = 0; i < AreaStarts.Length; i++)
                {
                    var end = i + 1 < AreaStarts.Length ? AreaStarts[i + 1] : LastAreaEnd;
                    if (code >= AreaStarts[i] && code < end)
                    {
                        result.Append((char)('A' + i));
                        break;
                    }
                }
            }
            return result.ToString();
        }
    }
}
