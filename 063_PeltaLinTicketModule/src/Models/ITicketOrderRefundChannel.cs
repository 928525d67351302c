/*
 * Declares a whole-order refund channel, tested with CanExecute before Execute.
 */
namespace PeltaLin.TicketModule.Models
{
    interface ITicketOrderRefundChannel
    {
        bool CanExecute(TicketOrderRefundContext context);
        bool Execute(TicketOrderRefundContext context, out string message);
    }
}
