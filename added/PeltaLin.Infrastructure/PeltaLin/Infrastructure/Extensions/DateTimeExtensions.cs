using System;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC; a local or unspecified time is taken as local time.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime time)
        {
            DateTime utc = time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime();
            return (long)(utc - UnixEpoch).TotalSeconds;
        }
    }
}
