using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Notification with a default title and TTS on; callers change them after construction.
    /// </summary>
    public class WebOrderNotificationRequest
    {
        public string Title { get; set; } = "网单提醒";
        public bool PlayTts { get; set; } = true;

        public WebOrderNotificationRequest(IEnumerable<SocketOrder> webOrders, MessageNoticeSubType noticeType)
        {
            // The list is stored as passed, so null stays null when the notice-type-only
            // constructor is used.
            this.WebOrders = webOrders;
            this.NoticeType = noticeType;
        }

        /// <summary>
        /// Wraps a single order in a one-item list; a null order gives a list holding one null.
        /// </summary>
        public WebOrderNotificationRequest(SocketOrder webOrder, MessageNoticeSubType noticeType) :
            this(new List<SocketOrder>() { webOrder }, noticeType)

        {
        }

        /// <summary>
        /// For notices not tied to any order; WebOrders stays null.
        /// </summary>
        public WebOrderNotificationRequest(MessageNoticeSubType noticeType) : this((IEnumerable<SocketOrder>)null, noticeType)
        {
        }

        public IEnumerable<SocketOrder> WebOrders { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageNoticeSubType NoticeType { get; set; }

        /// <summary>
        /// What the notice offers for a cancelled order (e.g. opening the after-sale); Default = nothing more.
        /// </summary>
        public WebOrderNotificationHandleAction HandleAction { get; set; } = WebOrderNotificationHandleAction.Default;

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        ///  语音文本。
        /// </summary>
        public string TtsText { get; set; }

        /// <summary>
        /// 配送日志操作  null 表示获得的几个配送相关类型
        ///    WebOrderDeliveryAction.Accept 指  待配送 已接单  用户---商家
        ///     WebOrderDeliveryAction.Reject 指 待配送已拒绝   用户---商家
        ///     WebOrderDeliveryAction.DispatchFail  配送中 配送失败
        /// </summary>
        public WebOrderDeliveryAction? DeliveryAction { get; set; }

        /// <summary>
        /// 寄养订单操作  null 表示其他类型
        /// </summary>
        public WebOrderAppointmentAction? AppointmentAction { get; set; }

    }
}
