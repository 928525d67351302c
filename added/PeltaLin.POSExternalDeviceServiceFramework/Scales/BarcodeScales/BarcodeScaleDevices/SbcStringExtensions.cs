/*
 * Converts text to full-width characters. A space becomes U+3000, and each printable ASCII
 * character shifts by 0xFEE0, so 'A' (U+0041) becomes U+FF21. All other characters pass through
 * unchanged, and null stays null.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    /// <summary>
    /// 半角转全角（SBC）：空格转为全角空格，其余可见 ASCII 字符偏移到全角区
    /// </summary>
    internal static class SbcStringExtensions
    {
        public static string ToSBC(this string input)
        {
            if (input == null)
                return null;

            StringBuilder sb = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                if (c == ' ')
                    sb.Append('\u3000');
                else if (c > ' ' && c < '\u007f')
                    sb.Append((char)(c + 0xFEE0));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
