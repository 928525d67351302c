using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One sync message received from the server: its ids, the sending and receiving users, its
    /// type number and the JSON payload.
    /// </summary>
    [Serializable]
    public class SyncContent
    {
        public long Id { get; set; }
        public long UId { get; set; }
        public long UserId { get; set; }
        public long ToUserId { get; set; }
        public int SyncTypeNumber { get; set; }
        public string Json { get; set; }
        public string Remarks { get; set; }
        public DateTime Datetime { get; set; }
        public int Confirmed { get; set; }
        public long StockFlowId { get; set; }
        public int FromUserId { get; set; }
        public Owner SdkUser { get; set; }
        public Owner FromSdkUser { get; set; }
        public Owner ToSdkUser { get; set; }

        /// <summary>
        /// The key the content is known by once received (set from SyncKey).
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The message type and the ids of the message (its id and uid): the same content received
        /// twice has the same key.
        /// </summary>
        public string SyncKey
        {
            get { return SyncTypeNumber + "_" + Id + "_" + UId; }
        }
    }
}
