/*
 * Refunds a ticket's abnormal payments whose AbnormalState is 2 through RefundService, and on
 * success moves the ticket itself from abnormal state 2 to -12. CanExecute allows a run only when
 * such payments exist. ExecuteCore reads the payments again from the repository and saves them
 * after the refund attempt.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PaymentModule.Implementations;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Models
{
    class AbnormalRefundTicketProcess : TicketProcess
    {
        ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

        public AbnormalRefundTicketProcess(Ticket ticket) : base(ticket)
        {
        }

        public override bool CanExecute(out string message)
        {
            message = string.Empty;

            if (!(_ticketRepository.GetAbnormalTicketPaymentsBy(Ticket.UId) ?? new List<AbnormalTicketPayment>())
                .Any(o => o.AbnormalState == 2))
            {
                message = "只支持处理异常单据退款，不支持其他异常单据类型！".Localize();
                return false;
            }

            return true;
        }

        protected override bool ExecuteCore(out string message)
        {
            message = string.Empty;

            new ThirdPayServices();

            var refundDatas = _ticketRepository.GetAbnormalTicketPaymentsBy(Ticket.UId) ?? new List<AbnormalTicketPayment>();
            refundDatas = refundDatas.Where(o => o.AbnormalState == 2).ToList();
            // Execute has already passed CanExecute, but the records are read again here, so an
            // empty filtered list ends as success without a refund call.
            if (!refundDatas.Any()) return true;
            var refundService = new RefundService();
            var b = refundService.BackgroundRefundAsPossible(refundDatas, out message);
            if (b)
            {
                if (Ticket.AbnormalState == 2)
                {
                    _ticketRepository.UpdateTicketAbnormalState(Ticket.UId, -12);
                }
            }
            // Saved whether or not the refund succeeded, so any changes made to these records
            // during the attempt persist either way.
            _ticketRepository.SaveAbnormalTicketPayments(refundDatas);
            return b;
        }
    }
}
