/*
 * Refund operation for a ticket page. It keeps the base CanExecuteCore, so its command is enabled
 * whenever the page has a current ticket.
 */
namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 控制单据退款的操作
    /// </summary>
    class TicketRefundViewModel : TicketOperateViewModel
    {
        public TicketRefundViewModel(TicketPageViewModel2 ticketPagetViewModel) : base(ticketPagetViewModel)
        {
        }

        public override void Execute()
        {
        }
    }
}
