using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace PosTouch
{
    /// <summary>
    /// Text layout of printed tickets: widths are counted in printer columns when <c>wide</c> is set
    /// (a Chinese or other full-width character takes two columns), else in characters.
    /// </summary>
    public static class StringHelper
    {
        static int Width(char c, bool wide) { return wide && c > 0xFF ? 2 : 1; }

        /// <summary>Printer columns of the text (a full-width character counts two).</summary>
        public static int GetStrLen(string text)
        {
            int len = 0;
            foreach (char c in text ?? "") len += Width(c, true);
            return len;
        }

        static int Len(string text, bool wide) { return wide ? GetStrLen(text) : (text ?? "").Length; }

        static string Repeat(string pad, int count)
        {
            if (count <= 0 || string.IsNullOrEmpty(pad)) return "";
            var sb = new StringBuilder();
            while (count-- > 0) sb.Append(pad);
            return sb.ToString();
        }

        public static string PadRight(string text, int length, string pad = " ", bool wide = false)
        {
            text = text ?? "";
            return text + Repeat(pad, length - Len(text, wide));
        }

        public static string PadLeft(string text, int length, string pad = " ", bool wide = false)
        {
            text = text ?? "";
            return Repeat(pad, length - Len(text, wide)) + text;
        }

        /// <summary>Centres the text in a line of <paramref name="length"/> printer columns.</summary>
        public static string PushCenter(string text, int length = 32)
        {
            text = text ?? "";
            return Repeat(" ", (length - GetStrLen(text)) / 2) + text;
        }

        /// <summary>The text cut to <paramref name="length"/>, with <paramref name="tail"/> added when it was cut.</summary>
        public static string SubStr(string text, int length, string tail = "...", bool wide = false)
        {
            text = text ?? "";
            if (Len(text, wide) <= length) return text;
            var sb = new StringBuilder();
            int used = 0, room = length - Len(tail, wide);
            foreach (char c in text)
            {
                if (used + Width(c, wide) > room) break;
                sb.Append(c); used += Width(c, wide);
            }
            return sb + (tail ?? "");
        }

        /// <summary>Splits the text into lines of at most <paramref name="length"/> printer columns.</summary>
        public static List<string> SubStrToArray(string text, int length)
        {
            var lines = new List<string>();
            var sb = new StringBuilder();
            int used = 0;
            foreach (char c in text ?? "")
            {
                if (used + Width(c, true) > length && sb.Length > 0)
                {
                    lines.Add(sb.ToString()); sb.Clear(); used = 0;
                }
                sb.Append(c); used += Width(c, true);
            }
            if (sb.Length > 0) lines.Add(sb.ToString());
            return lines;
        }

        /// <summary>
        /// Puts <paramref name="insert"/> after every <paramref name="length"/> columns of the text,
        /// at most <paramref name="times"/> times (all when negative).
        /// </summary>
        public static string Insert(string text, int length, string insert, bool wide = false, int times = -1)
        {
            text = text ?? "";
            if (length <= 0) return text;
            var sb = new StringBuilder();
            int used = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int w = Width(text[i], wide);
                if (used + w > length && times != 0)
                {
                    sb.Append(insert); used = 0;
                    if (times > 0) times--;
                }
                sb.Append(text[i]); used += w;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Breaks the text into lines of <paramref name="length"/> columns; each following line starts
        /// with <paramref name="indent"/>, and <paramref name="end"/> closes the text.
        /// </summary>
        public static string CutStringNewLine(string text, int length, string indent, string end)
        {
            var lines = SubStrToArray(text, length);
            for (int i = 1; i < lines.Count; i++) lines[i] = indent + lines[i];
            return string.Join("\n", lines) + end;
        }

        /// <summary>The text between the first <paramref name="begin"/> and the next <paramref name="end"/>; empty if absent.</summary>
        public static string CaughtMiddle(string text, string begin, string end)
        {
            if (string.IsNullOrEmpty(text)) return "";
            int start = text.IndexOf(begin ?? "", StringComparison.Ordinal);
            if (start < 0) return "";
            start += (begin ?? "").Length;
            int stop = string.IsNullOrEmpty(end) ? text.Length : text.IndexOf(end, start, StringComparison.Ordinal);
            return stop < 0 ? "" : text.Substring(start, stop - start);
        }

        /// <summary>Full-width letters, digits and spaces to their half-width forms.</summary>
        public static string ToDBC(string text)
        {
            if (text == null) return null;
            char[] c = text.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == '\u3000') c[i] = ' ';
                else if (c[i] > '\uFF00' && c[i] < '\uFF5F') c[i] = (char)(c[i] - 0xFEE0);
            }
            return new string(c);
        }

        /// <summary>Drops what a receipt printer cannot print: emoji (surrogate pairs) and control characters but line breaks.</summary>
        public static string FilterPrintContent(this string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsSurrogate(c) || (char.IsControl(c) && c != '\n' && c != '\r')) continue;
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static bool IsIPAddress(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text.Trim(), @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$");
        }

        public static bool IsTel(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text.Trim(), @"^(1\d{10}|(0\d{2,3}-?)?\d{7,8})$");
        }

        public static bool IsNumber(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^\d+$");
        }

        public static bool IsHaveChinese(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"[\u4e00-\u9fa5]");
        }
    }
}
