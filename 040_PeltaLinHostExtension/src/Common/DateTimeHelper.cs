/*
 * Converts between DateTime values and timestamps counted from a fixed base date, and checks
 * whether two numeric row versions are close.
 */
using System;

namespace PeltaLin.HostExtension.Common
{
    public static class DateTimeHelper
    {
        public static string GetTimeStamp(DateTime dt)
        {
            // Subtract ignores DateTimeKind, so a local-time dt is measured as if it were UTC; the
            // result is whole milliseconds, truncated.
            TimeSpan span = dt.Subtract(new DateTime(0x7b2, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            long timeStamp = (long)span.TotalMilliseconds;
            return timeStamp.ToString();
        }



        public static DateTime GetDateTimeFromTimeStamp(long timeStamp)
        {
            // This direction reads timeStamp as seconds, since 10,000,000 ticks make one second,
            // and adds them to the base date converted to local time.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(0x7b2, 1, 1));
            long lTime = timeStamp * 10000000L;
            TimeSpan toNow = new TimeSpan(lTime);
            DateTime target = start.Add(toNow);
            return target;
        }

        /// <summary>
        /// 比较客户端传入的rowversion与当前rowversion，相差不超过5或任一方无法解析时返回true
        /// </summary>
        public static bool CompareRowVersion(string oldVersion, string newVersion)
        {
            long oldVersionL = 0;
            long newVersionL = 0;
            //如果某一方解析不出来，就忽略
            if (!string.IsNullOrEmpty(oldVersion)
                    && long.TryParse(oldVersion, out oldVersionL)
                    && !string.IsNullOrEmpty(newVersion)
                    && long.TryParse(newVersion, out newVersionL))
            {
                //如果旧版本号和新版本号相差超过5，则返回false，否则返回true
                var diff = oldVersionL - newVersionL;
                // For example, "10" against "15" gives -5 and stays true, while "10" against "16"
                // gives -6 and returns false.
                if (diff > 5 || diff < -5)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
