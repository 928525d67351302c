/*
 * Declares the online-order and online-order write-off events, each with a lazily created shared
 * instance. Their arguments require an action value at construction and carry the data for it. For
 * online orders that is a print ticket, a print flag, group-purchase order numbers and
 * notification request and response objects. For write-offs it is a socket order plus a ticket and
 * its items. PrintTicket pairs a ticket with its item list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class WebOrderModuleEvent:BaseEvent<WebOrderModuleArgs>
    {
         /// <summary>
        /// 设置稳定的单实例对象
        /// </summary>
        static WebOrderModuleEvent current;
        /// <summary>
        /// 在线订单事件对象
        /// </summary>
        public new static WebOrderModuleEvent Current
        {
            get
            {
                // The first read builds the instance and later reads reuse it, so publishers and
                // subscribers using Current share one online-order event.
                if (current == null) current = new WebOrderModuleEvent();
                return current;
            }
        }
    }

    public class WebOrderModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// There is no parameterless constructor, so every instance has to be given its action; the
        /// other fields stay null or false until set.
        /// </summary>
        public WebOrderModuleArgs(WebOrderEventAction eventAction)
        {
            this.EventAction = eventAction;
        }

        /// <summary>
        /// 网上订单参数类型
        /// </summary>
        public WebOrderEventAction EventAction { get; set; }
        
        public PrintTicket PrintTicket { get; set; }

        public bool IsPrintTicket { get; set; }

        public List<string> CommunityGroupPurchaseOrderNos { get; set; }

        /// <summary>
        /// The notice to publish (Notify).
        /// </summary>
        public WebOrderNotificationRequest NotificationRequest { get; set; }

        /// <summary>
        /// The notice that was opened (WebOrderNotification).
        /// </summary>
        public WebOrderNotificationResponse NotificationResponse { get; set; }
    }

    /// <summary>
    /// Groups one ticket with its items so they can be passed as a single value through
    /// WebOrderModuleArgs.
    /// </summary>
    public class PrintTicket
    {
        public Ticket Ticket { get; set; }

        public List<TicketItem> TicketItems { get; set; }
    }


    public class WebOrderWriteOffModuleEvent : BaseEvent<WebOrderWriteOffModuleArgs>
    {
        /// <summary>
        /// 设置稳定的单实例对象
        /// </summary>
        static WebOrderWriteOffModuleEvent current;
        /// <summary>
        /// 在线订单事件对象
        /// </summary>
        public new static WebOrderWriteOffModuleEvent Current
        {
            get
            {
                // Same lazy pattern: one shared write-off event is created on first access.
                if (current == null) current = new WebOrderWriteOffModuleEvent();
                return current;
            }
        }
    }

    public class WebOrderWriteOffModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// Like the online-order arguments, the write-off action must be given at construction.
        /// </summary>
        public WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction eventAction)
        {
            this.EventAction = eventAction;
        }

        /// <summary>
        /// 网上订单核销参数类型
        /// </summary>
        public WebOrderWriteOffEventAction EventAction { get; set; }

        /// <summary>
        /// 网上订单
        /// </summary>
        public SocketOrderInfo SocketOrderInfo { get; set; }

        public Ticket Ticket { get; set; }

        public List<TicketItem> TicketItems { get; set; }
    }

}
