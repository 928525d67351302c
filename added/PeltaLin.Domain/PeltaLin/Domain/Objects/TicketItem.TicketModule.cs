namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Members of a ticket line the ticket module (063) names: the line's place in a ticket
    /// fetched from the server, its specification (the product's attribute6) and the amount
    /// refunded for it. Not stored in the ticketItem table.
    /// </summary>
    public partial class TicketItem
    {
        public long ID { get; set; }

        public string Specification { get; set; }

        public decimal RefundTotalAmount { get; set; }
    }
}
