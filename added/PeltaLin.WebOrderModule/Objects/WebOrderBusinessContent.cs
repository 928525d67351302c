using PeltaLin.Domain.Events;

namespace PeltaLin.WebOrderModule.Objects
{
    /// <summary>
    /// The business part of a web-order notification (held in no part; written from its callers):
    /// WebOrderNotificationService stores it as JSON in Message.BusinessKey and
    /// WebOrderNotificationHandler reads it back to tell the order and the action asked for.
    /// </summary>
    public class WebOrderBusinessContent
    {
        public string OrderNo { get; set; }

        public WebOrderNotificationHandleAction HandleAction { get; set; }
    }
}
