/*
 * Produces long ids from the current UTC millisecond, a per-process value taken from
 * Environment.TickCount and a per-millisecond counter, serialized by a static lock.
 */
using System;

namespace PeltaLin.HostExtension.Common
{
    public class UIdGenerator
    {
        static DateTime t1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static long lastStmp = 0;
        static int lastIdx = 0;
        /// <summary>
        /// Fixed at type load; TickCount can be negative, in which case % gives a value as low as
        /// -999.
        /// </summary>
        static long machineId = Environment.TickCount % 1000;
        static readonly object locker = new object();

        public static long CreateNew()
        {
            TimeSpan ts = DateTime.UtcNow - t1970;
            long cstmp = Convert.ToInt64(ts.TotalMilliseconds);
            int idx = 0;
            lock (locker)
            {
                if (cstmp < lastStmp)
                {
                    cstmp = lastStmp;
                }

                if (cstmp > lastStmp)
                {
                    lastIdx = 0;
                    lastStmp = cstmp;
                }
                else
                {
                    if (lastIdx < 999)
                    {
                        lastIdx++;
                        idx = lastIdx;
                    }
                    else
                    {
                        // After 1000 ids in one millisecond, the stamp borrows the next
                        // millisecond and the index restarts at 0; a clock that moves backwards is
                        // likewise clamped, so stamps never decrease.
                        lastIdx = 0;
                        lastStmp++;
                        cstmp = lastStmp;
                    }
                }
            }

            // For example, stamp 5, machineId 42 and idx 3 give 5,042,003.
            return cstmp * 1000000 + machineId * 1000 + idx;
        }

    }
}
