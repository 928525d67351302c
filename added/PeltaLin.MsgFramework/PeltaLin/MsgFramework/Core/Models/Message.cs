using System;

namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// One message routed by Type/SubType; State follows it from publish to processing.
    /// </summary>
    public class Message
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        /// <summary>Higher values are displayed first.</summary>
        public int Priority { get; set; }
        /// <summary>When set, the message is scheduled and shown at this time.</summary>
        public DateTimeOffset? DelayUntil { get; set; }
        public MessageState State { get; set; }
        public string TtsText { get; set; }
        public string BusinessKey { get; set; }
    }
}
