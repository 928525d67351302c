namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// Stored notice setting of one message type/subtype: ShowPopup is non-zero to show the popup.
    /// </summary>
    public class MessageSetting
    {
        public long Uid { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public int ShowPopup { get; set; }
        public bool PlayTts { get; set; }
    }
}
