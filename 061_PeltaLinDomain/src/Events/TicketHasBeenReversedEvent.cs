/*
 * Declares the ticket reversal event, shared through a static readonly Current, and its arguments:
 * the ticket, its items and payments, and nullable flags where null stays distinct from an
 * explicit false.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 订单发生冲单的事件
    /// </summary>
    public class TicketHasBeenReversedEvent : BaseEvent<TicketHasBeenReversedEventArgs>
    {
        public static readonly TicketHasBeenReversedEvent Current = new TicketHasBeenReversedEvent();
    }

    /// <summary>
    /// 订单发生了冲单的事件参数
    /// </summary>
    public class TicketHasBeenReversedEventArgs
    {
        public bool? ReuseMode { get; set; }

        public Ticket Ticket { get; set; }

        public bool? NeedKitchenPrint { get; set; }

        public IEnumerable<TicketItem> TicketItems { get; set; }

        public IEnumerable<TicketPayment> TicketPayment { get; set; }
    }
}
