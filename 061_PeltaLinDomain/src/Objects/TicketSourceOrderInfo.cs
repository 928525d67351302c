/*
 * Describes the order a ticket came from: a numeric type and description, the owning user and key,
 * and optional pickup details.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TicketSourceOrderInfo
    {
        public long sourceOrderType { get; set; }
        public string sourceDesc { get; set; }
        public long sourceOrderUserId { get; set; }
        public string sourceOrderKey { get; set; }
        /// <summary>
        /// Nullable, so a source without pickup details leaves this and expectedFetchTime null.
        /// </summary>
        public int? pickUpType { get; set; }
        public DateTime? expectedFetchTime { get; set; }
        public string receiverName { get; set; }
        public string receiverPhone { get; set; }
    }
}
