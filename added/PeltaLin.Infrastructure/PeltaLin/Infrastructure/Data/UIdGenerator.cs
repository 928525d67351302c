using System;

namespace PeltaLin.Infrastructure.Data
{
    /// <summary>
    /// Makes process-wide increasing 64-bit ids: milliseconds since 1970 × 1,000,000 + a machine
    /// number × 1000 + a sequence within the millisecond.
    /// </summary>
    public static class UIdGenerator
    {
        private static readonly DateTime t1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly long machineId = Math.Abs(Environment.TickCount % 1000);
        private static readonly object locker = new object();
        private static long lastStmp;
        private static int lastIdx;

        public static long CreateNew()
        {
            long cstmp = Convert.ToInt64((DateTime.UtcNow - t1970).TotalMilliseconds);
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
                else if (lastIdx < 999)
                {
                    lastIdx++;
                    idx = lastIdx;
                }
                else
                {
                    lastIdx = 0;
                    lastStmp++;
                    cstmp = lastStmp;
                }
            }

            return cstmp * 1000000 + machineId * 1000 + idx;
        }
    }
}
