/*
 * Declares a partial refund channel that can test, prepare pending refund payments and execute.
 */
namespace PeltaLin.TicketModule.Models
{
    interface ITicketPartialRefundChannel
    {
        bool CanExecute(TicketPartialRefundContext context);
        void GeneratePendingRefundPayment(TicketPartialRefundContext context);
        bool Execute(TicketPartialRefundContext context, out string message);
    }
}
