namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// A stored message with the options it was published with.
    /// </summary>
    public class MessageItem
    {
        public Message Message { get; set; }
        public PublishOptions Options { get; set; }
    }
}
