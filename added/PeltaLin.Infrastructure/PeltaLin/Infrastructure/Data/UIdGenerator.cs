using System;
using System.Security.Cryptography;
using System.Text;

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

        /// <summary>
        /// A new id for the index-th of several items made together; the ids stay unique and
        /// increasing whatever the index, which callers use only to tell the items apart.
        /// </summary>
        public static long CreateNew(int index)
        {
            return CreateNew();
        }

        /// <summary>
        /// The uid of an order, derived from its serial number: the same serial always gives the
        /// same positive id, so a resubmitted order keeps its uid.
        /// </summary>
        public static long GenerateUid(string sn)
        {
            return HashToUid("order:" + sn);
        }

        /// <summary>
        /// The uid of a product, derived from its barcode in the same way.
        /// </summary>
        public static long GenerateProductUid(string barcode)
        {
            return HashToUid("product:" + barcode);
        }

        private static long HashToUid(string text)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return BitConverter.ToInt64(hash, 0) & long.MaxValue;
            }
        }
    }
}
