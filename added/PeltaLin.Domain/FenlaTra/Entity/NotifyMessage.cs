using System;

namespace FenlaTra.Entity
{
    /// <summary>
    /// A message pushed by the sync centre (the push SDK's entity; held in no part). Its fields are
    /// those of the notifyRecords row it is stored as (NotifyRecordsManage.SaveNotifyMessage).
    /// </summary>
    [Serializable]
    public class NotifyMessage
    {
        public long Id { get; set; }
        public int MessageType { get; set; }
        public string MessageContent { get; set; }
        public long FromUserId { get; set; }
        public long ToUserId { get; set; }
        public DateTime? InsertDate { get; set; }
        public bool IsNotify { get; set; }
        public bool HasSubTable { get; set; }
        public string DeviceUid { get; set; }
        public long ClientType { get; set; }
    }

    /// <summary>
    /// The last message received of one message type (stored as a NotifyFlag row).
    /// </summary>
    [Serializable]
    public class NotifyStamp
    {
        public int MessageType { get; set; }
        public long LastId { get; set; }
        public DateTime? LastTime { get; set; }
    }
}
