/*
 * HangOrderOnline holds one held-order sync record: user and record ids, hang order uids packed
 * into a single string, self-service order text, an optional sync uid, a status, a completion
 * flag, a retry count and a time offset.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class HangOrderOnline
    {
        public long UserId { get; set; }

        public long Uid { get; set; }

        public string HangOrderUids { get; set; }

        public string SelfserviceOrderInfo { get; set; }

        /// <summary>
        /// Nullable, so a record can exist before it has a sync uid.
        /// </summary>
        public long? SyncUid { get; set; }

        public short Status { get; set; }

        public int IsComplete { get; set; }

        /// <summary>
        ///     重试次数
        /// </summary>
        public int RetryTimes { get; set; }

        /// <summary>
        ///     和服务器时间的差值
        /// </summary>
        public int UpdateTime
        {
            get;
            set;
        }
    }
}
