using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A refund request: the refund ticket being made with its payments, and the sold (source)
    /// ticket it refunds, whose ticket, items and payments are read lazily by uid.
    /// </summary>
    [Serializable]
    public class TicketRefundServiceRequestModel
    {
        /// <summary>
        /// The refund ticket.
        /// </summary>
        public Ticket Ticket { get; set; }

        /// <summary>
        /// The refund ticket's payments.
        /// </summary>
        public List<TicketPayment> Payments { get; set; }

        /// <summary>
        /// The refund ticket's items.
        /// </summary>
        public List<TicketItem> TicketItems { get; set; }

        public Customer Customer { get; set; }

        /// <summary>
        /// Uid of the sold ticket that is refunded.
        /// </summary>
        public long TicketSourceUid { get; set; }

        public Ticket TicketSource { get; set; }

        public IEnumerable<TicketItem> TicketSourceItems { get; set; }

        public IEnumerable<TicketPayment> TicketSourcePayments { get; set; }

        /// <summary>
        /// The names the ticket module (063) gives the refund ticket's payments and the sold
        /// ticket's items and payments.
        /// </summary>
        public List<TicketPayment> TicketPayments
        {
            get { return Payments; }
            set { Payments = value; }
        }

        public IEnumerable<TicketItem> TicketItemsSource
        {
            get { return TicketSourceItems; }
            set { TicketSourceItems = value; }
        }

        public IEnumerable<TicketPayment> TicketPaymentsSource
        {
            get { return TicketSourcePayments; }
            set { TicketSourcePayments = value; }
        }

        /// <summary>
        /// Total amount refunded by this request, and the kind of refund it is.
        /// </summary>
        public decimal RefundTotalAmount { get; set; }

        public TicketRefundServiceMode Mode { get; set; }
    }
}
