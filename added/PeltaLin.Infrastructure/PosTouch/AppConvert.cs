/*
 * Converts loosely typed values, such as database cells and text, to decimal and formats them for
 * the till. ToDecimal(object) is the base of every other method: null, DBNull, text that won't
 * parse and failed conversions all read as 0 rather than throwing. The precision overloads round
 * midpoints away from zero, to the digit count that Digits derives. The text methods then strip
 * trailing zeros, pad to two decimals or spell the amount in capital numerals.
 */
using System;
using System.Globalization;
using System.Text;

namespace PosTouch
{
    /// <summary>
    /// Number conversions of the till: money, quantities and amounts as printed and shown.
    /// A precision argument is the unit count of one (100 rounds to 0.01, 1000 to 0.001).
    /// </summary>
    public static class AppConvert
    {
        public static decimal ToDecimal(object value)
        {
            if (value == null || value is DBNull) return 0m;
            if (value is decimal d) return d;
            decimal result;
            // Text is trimmed and parsed with the invariant culture, so the decimal point is '.'
            // whatever the machine's locale. Text that fails to parse gives 0.
            if (value is string s) return decimal.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0m;
            try { return Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0m; }
        }

        public static decimal ToDecimal(object value, int precision)
        {
            // Example: ToDecimal("2.345", 100) rounds to 2 digits and gives 2.35, and -2.345 gives
            // -2.35, because midpoints round away from zero.
            return Math.Round(ToDecimal(value), Digits(precision), MidpointRounding.AwayFromZero);
        }

        public static int ToInt(object value)
        {
            // Truncates toward zero, so 2.9 gives 2 and -2.9 gives -2. A value outside the int
            // range makes the cast throw OverflowException.
            return (int)Math.Truncate(ToDecimal(value));
        }

        public static string ToString(object value)
        {
            return ToString(value, 100);
        }

        public static string ToString(object value, int precision)
        {
            return TrimZero(ToDecimal(value, precision));
        }

        /// <summary>Two decimals, with the currency sign unless <paramref name="withSymbol"/> is false.</summary>
        public static string ToMoney(decimal? value, bool withSymbol = true)
        {
            // A null amount prints as 0.00. For example, 3.456 rounds to 3.46 and prints "3.46".
            string text = ToDecimal(value ?? 0m, 100).ToString("0.00", CultureInfo.InvariantCulture);
            return withSymbol ? "¥" + text : text;
        }

        /// <summary>The same text as <see cref="ToMoney(decimal?, bool)"/>, called on the amount.</summary>
        public static string ToMoney(this decimal value, bool withSymbol = true)
        {
            return ToMoney((decimal?)value, withSymbol);
        }

        public static string TrimZero(decimal? value)
        {
            // The format keeps up to 28 decimals and drops trailing zeros and a bare point: 12.500
            // gives "12.5", and 3.00 gives "3".
            return (value ?? 0m).ToString("0.############################", CultureInfo.InvariantCulture);
        }

        public static string TrimZero(string value)
        {
            decimal d;
            return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? TrimZero(d) : value;
        }

        /// <summary>1 -> A, 26 -> Z, 27 -> AA; empty below 1.</summary>
        public static string NumberToLetter(int number)
        {
            var sb = new StringBuilder();
            while (number > 0)
            {
                // Decrementing first makes the base-26 digits run from 1 to 26 instead of 0 to 25.
                // Example: 28 becomes 27, which gives 'B'; 27/26 is 1, which becomes 0 and gives
                // 'A'; the result is "AB".
                number--;
                sb.Insert(0, (char)('A' + number % 26));
                number /= 26;
            }
            return sb.ToString();
        }

        /// <summary>An amount in Chinese capital numerals, as written on receipts (壹佰元整).</summary>
        public static string MoneyToUpper(string amount)
        {
            decimal value = Math.Round(Math.Abs(ToDecimal(amount)), 2, MidpointRounding.AwayFromZero);
            const string digits = "零壹贰叁肆伍陆柒捌玖";
            string[] units = { "", "拾", "佰", "仟" };
            string[] groups = { "", "万", "亿", "万亿" };
            long integer = (long)Math.Truncate(value);
            // The sign was removed above and is restored from the original value at the end.
            // fraction holds the cents, 0 to 99, after rounding to two digits.
            int fraction = (int)((value - integer) * 100);
            var sb = new StringBuilder();
            if (integer == 0) sb.Append("零");
            int group = 0; bool zero = false;
            while (integer > 0)
            {
                int part = (int)(integer % 10000);
                var g = new StringBuilder();
                bool pz = false;
                // Digits are read from the low end. pz marks a zero met after a non-zero lower
                // digit, and the next non-zero digit carries one 零 for the gap. Example: 1005
                // first builds 伍, then 壹仟零伍.
                for (int i = 0; i < 4 && part > 0; i++)
                {
                    int n = part % 10;
                    if (n == 0) { if (g.Length > 0) pz = true; }
                    else { g.Insert(0, digits[n] + units[i] + (pz ? "零" : "")); pz = false; }
                    part /= 10;
                }
                if (g.Length > 0)
                {
                    if (zero && sb.Length > 0) sb.Insert(0, "零");
                    sb.Insert(0, g + groups[group]);
                    // zero is true when this group's thousands digit is 0, so the next higher
                    // group is followed by a 零. Example: 10000005 reads 壹仟万零伍. An all-zero group
                    // sets zero as well.
                    zero = integer % 10000 < 1000;
                }
                else zero = true;
                integer /= 10000; group++;
            }
            sb.Append("元");
            if (fraction == 0) sb.Append("整");
            else
            {
                // A missing jiao with a non-zero fen writes 零, so 0.05 becomes 零元零伍分.
                if (fraction / 10 > 0) sb.Append(digits[fraction / 10]).Append("角");
                else sb.Append("零");
                if (fraction % 10 > 0) sb.Append(digits[fraction % 10]).Append("分");
            }
            return (ToDecimal(amount) < 0 ? "负" : "") + sb;
        }

        static int Digits(int precision)
        {
            int digits = 0;
            // Counts the tens in precision: 100 gives 2, 1000 gives 3, and any value below 10
            // gives 0 digits.
            while (precision >= 10) { precision /= 10; digits++; }
            return digits;
        }
    }
}
