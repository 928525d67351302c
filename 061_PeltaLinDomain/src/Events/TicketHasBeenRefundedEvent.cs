/*
 * Declares the event raised when a ticket is refunded, shared through one static readonly
 * instance, and its arguments. Besides the ticket with its items and payments, the arguments hold
 * a second set in the Source properties and the refund query result, so both sets travel in one
 * object.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 订单发生退单的事件类
    /// </summary>
    public class TicketHasBeenRefundedEvent : BaseEvent<TicketHasBeenRefundedEventArgs>
    {
        public static readonly TicketHasBeenRefundedEvent Current = new TicketHasBeenRefundedEvent();
    }

    /// <summary>
    /// 订单发生退单的事件参数类
    /// </summary>
    public class TicketHasBeenRefundedEventArgs
    {
        /// <summary>
        /// 是否为后台退单
        /// </summary>
        public bool IsBackgroundRefund { get; set; }

        public bool IsRefundOrder { get; set; }

        public TicketQueryRefundInfoResultModel TicketQueryRefundInfoResultModel { get; set; }

        public Ticket Ticket { get; set; }

        /// <summary>
        /// The items and payments here are typed as List, while their Source counterparts are
        /// IEnumerable. Only these two expose add and remove through their declared type.
        /// </summary>
        public List<TicketItem> TicketItems { get; set; }

        public List<TicketPayment> TicketPayments { get; set; }

        public Ticket TicketSource { get; set; }

        public IEnumerable<TicketPayment> TicketPaymentsSource { get; set; }

        public IEnumerable<TicketItem> TicketItemsSource { get; set; }
    }
}
