/*
 * Turns a DateTime, a numeric Unix timestamp or a date string into a yyyy-MM-dd string, and
 * returns defaultValue for null, unsupported types or strings that cannot be parsed. Numbers and
 * digit-only strings go through FromUnix. Other strings get dash separators and are tried against
 * a fixed format list, then general parsing, under three cultures.
 */
using System;
using System.Globalization;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class DateFormatHelper
    {
        public static string FormatToYMD(object input, string defaultValue = "——")
        {
            if (input == null) return defaultValue;

            DateTime dt;

            // 1. 如果是 DateTime
            if (input is DateTime dtObj)
            {
                dt = dtObj;
            }
            // 2. Unix 时间戳（毫秒）
            else if (input is long || input is int || input is double)
            {
                // A double is rounded to a whole number by Convert.ToInt64 before it is read as
                // seconds or milliseconds.
                dt = FromUnix(Convert.ToInt64(input));
            }
            // 3. 字符串（可能是时间戳字符串、yyyy/MM/dd、yyyy-MM-dd、yyyy年MM月dd日）
            else if (input is string s)
            {
                if (!TryParseFlexible(s, out dt))
                    return defaultValue;
            }
            else
            {
                return defaultValue;
            }

            // 输出始终为两位月日
            return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static DateTime FromUnix(long value)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // Values above 100000000000 count as milliseconds and others as seconds, so 1700000000
            // and 1700000000000 land on the same instant. The result is UTC and is formatted
            // without conversion to local time.
            if (value > 100000000000) // 毫秒
                return epoch.AddMilliseconds(value);
            else // 秒
                return epoch.AddSeconds(value);
        }

        private static bool TryParseFlexible(string s, out DateTime dt)
        {
            s = s.Trim();

            // 时间戳字符串
            if (!(s.Length == 8 && DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                && long.TryParse(s, out long ts))
            {
                dt = FromUnix(ts);
                return true;
            }

            // 兼容常见分隔符
            string normalized = s
                .Replace(".", "-")
                .Replace("/", "-")
                .Replace("\\", "-")
                .Replace("_", "-")
                .Replace("年", "-")
                .Replace("月", "-")
                .Replace("日", "");

            // 尝试按多种格式解析（两位月日优先）
            var styles = DateTimeStyles.AllowLeadingWhite
                       | DateTimeStyles.AllowTrailingWhite
                       | DateTimeStyles.AllowInnerWhite
                       | DateTimeStyles.AssumeLocal;

            var cultures = new[]
            {
                CultureInfo.InvariantCulture,
                CultureInfo.CurrentCulture,
                new CultureInfo("zh-CN")
            };

            string[] formats = new[]
            {
                "yyyy-MM-dd", "yyyy-M-d", "yyyy-MM", "yyyy-M",
                "yyyy-MM-dd HH:mm:ss", "yyyy-M-d HH:mm:ss",
                "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssZ",
                "yy-MM-dd", "yyyyMMdd"
            };

            // Each culture tries an exact match first and then a lenient TryParse, and the first
            // success wins, so the invariant culture settles ambiguous strings before the current
            // culture and zh-CN.
            foreach (var culture in cultures)
            {
                if (DateTime.TryParseExact(normalized, formats, culture, styles, out dt))
                    return true;

                if (DateTime.TryParse(normalized, culture, styles, out dt))
                    return true;
            }

            dt = default;
            return false;
        }
    }
}
