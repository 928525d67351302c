/*
 * Holds one notification record: its type, sender and receiver ids, fetch flag and time, content,
 * client type, device id, and sub-table and notify flags.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通知记录
    /// </summary>
    public class NotifyRecords
    {
        public long id { get; set; }
        public int messageType { get; set; }
        public long fromUserId { get; set; }
        public long toUserId { get; set; }
        public bool fetched { get; set; }
        public DateTime? fetchDate { get; set; }
        public DateTime? insertDate { get; set; }
        public string messageContent { get; set; }
        public bool hasSubTable { get; set; }
        public long clientType { get; set; }
        public bool isNotify { get; set; }
        public string deviceUid { get; set; }
    }
}
