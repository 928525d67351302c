/*
 * Bundles a message, its publish options, and the IsToast and PlayTts flags into a single item.
 */
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Services
{
    /// <summary>
    /// 消息发布项，用于内部队列传递。
    /// </summary>
    internal class MessagePublishItem
    {
        public Message Message { get; set; } = default!;
        public PublishOptions Options { get; set; } = default!;
        public bool IsToast { get; set; }
        public bool PlayTts { get; set; }
    }
}
