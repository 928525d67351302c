/*
 * Declares the event that starts ticket printing and its argument bag. Current is a static
 * readonly field, so everything that raises or handles the event shares one instance. Success and
 * ErrorMessage are writable outcome values kept on the same object as the inputs.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 打印Ticket的事件类
    /// </summary>
    public class StartPrintTicketEvent : BaseEvent<StartPrintTicketEventArgs>
    {
        public static readonly StartPrintTicketEvent Current = new StartPrintTicketEvent();
    }

    /// <summary>
    /// 打印Ticket的事件参数
    /// </summary>
    public class StartPrintTicketEventArgs
    {
        public Ticket Ticket { get; set; }

        public IEnumerable<TicketItem> TicketItems { get; set; }

        public IEnumerable<TicketPayment> TicketPayment { get; set; }

        public TicketQueryRefundInfoResultModel TicketQueryRefundInfo { get; set; }

        /// <summary>
        /// Null means the flag was not supplied. The nullable type keeps that apart from an
        /// explicit false, and the same holds for the other print flags.
        /// </summary>
        public bool? DoPrintTag { get; set; }

        public bool? DoPrintPaymentTicket { get; set; }

        /// <summary>
        /// 订单二维码打印
        /// </summary>
        public bool? DoPrintTicketQRCode { get; set; }

        /// <summary>
        /// 是否后厨打印
        /// </summary>
        public bool? DoKitchenPrint { get; set; }

        public bool? Success { get; set; }

        public string ErrorMessage { get; set; }
    }
}
