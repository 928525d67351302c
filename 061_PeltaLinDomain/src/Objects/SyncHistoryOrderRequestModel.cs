using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 同步服务器历史订单
    /// </summary>
    [Serializable]
    public class SyncHistoryOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// Paging starts at startIndex 0 with 100 rows; the server accepts a pageSize from 1 to
        /// 500.
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 上次同步的最后消息id，没有传0
        /// </summary>
        public long lastMessageId { get; set; }

        /// <summary>
        /// 上次消息发布时间，没有传空
        /// </summary>
        public DateTime? lastMessateTime { get; set; }

        /// <summary>
        /// 默认100，取值范围1-500
        /// </summary>
        public int pageSize { get; set; } = 100;

        /// <summary>
        /// 起始索引,默认0
        /// </summary>
        public int startIndex { get; set; } = 0;

        /// <summary>
        /// 是否还有更多
        /// </summary>
        public bool isMoreTime { get; set; }

    }
}
