using System;

namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// A failure inside the notification service: the channel ("toast", "popup", "schedule", "ui")
    /// and phase where it happened, with the message and options involved when known.
    /// </summary>
    public class NotificationErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public Message Message { get; set; }
        public PublishOptions Options { get; set; }
        public string Channel { get; set; }
        public string Phase { get; set; }
    }
}
