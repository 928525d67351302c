/*
 * Carries one notification message: its type, content, insert time and integer confirmation flag,
 * the sender and receiver ids with their user objects, and a related stock-flow id and remarks.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class NotifyData
    {
        public int id { get; set; }
        public int messageType { get; set; }
        public DateTime? insertDate { get; set; }
        public string messageContent { get; set; }
        public long uid { get; set; }
        public long userId { get; set; }
        public int confirmed { get; set; }
        public int fromUserId { get; set; }
        public int toUserId { get; set; }
        public long stockFlowId { get; set; }
        public string remarks { get; set; }
        public Owner fromSdkUser { get; set; }
        public Owner toSdkUser { get; set; }
        public Owner sdkUser { get; set; }
    }
}
