/*
 * Carries a RefundSocketOrder as the data for printing a web-order refund ticket.
 */
namespace PeltaLin.Domain.Objects
{
    public class ClientPrintData_RefundForWebOrderTicketPrint
    {
        public RefundSocketOrder RefundSocketOrder { get; set; }
    }
}
