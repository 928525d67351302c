/*
 * Re-submits a ticket whose abnormal state is 需要补传, after CanExecute has gated it on that state.
 * When CompleteType is 借 or null, the whole ticket goes through SubmitTicket_new, and on success
 * it is marked normal and complete. Otherwise the ticket's abnormal payment records are grouped by
 * batch. The first batch whose record is in 支付结果不明确 or 付款失败 and has a matching IAbnormalPayment
 * implementation is turned into a TicketPayment and submitted through SubmitAbnormalTicket. That
 * batch alone decides the result. Services and the repository come from ObjectsContainer.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using System.Collections.Generic;
using System.Linq;


namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 补传单过程
    /// </summary>
    internal class UploadTicketProcess : TicketProcess
    {
        public UploadTicketProcess(Ticket ticket)
            : base(ticket)
        {

        }

        #region Override members of TicketProcess
        public override bool CanExecute(out string message)
        {
            message = string.Empty;
            
            // Only tickets flagged 需要补传 are accepted; every other state is rejected with a
            // message.
            if(Ticket.AbnormalState != (int)EnumAbnomalTicketState.需要补传 )
            {
                message = "不支持的异常单据类型！".Localize();
                return false;
            }

            return true;
        }

        protected override bool ExecuteCore(out string message)
        {
            message = string.Empty;

            var ticketServices = ObjectsContainer.GetObject<ITicketServices>();
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

            if (Ticket.CompleteType == (int)enumCompleteType.借 || Ticket.CompleteType == null)  // 账单补传 CompleteType == null
            {
                // The third argument is true only when part of the ticket was paid from points. On
                // success, the ticket's abnormal state, sent state and complete flag are updated
                // in that order.
                if (ticketServices.SubmitTicket_new(new List<Ticket> { Ticket }, ref message, Ticket.appliedCustomerMoneyFromPoint > 0))
                {
                    ticketRepository.UpdateTicketAbnormalState(Ticket.UId, (int)EnumAbnomalTicketState.正常);
                    ticketRepository.UpdateTicketSentState(Ticket.UId, 0);
                    ticketRepository.UpdateTicketIsComplete(Ticket.UId, 1);
                    return true;
                }

                return false;

            }

            // Lists payment implementations for the 开单 entrance, so that each abnormal record can
            // be matched to one by its payment code.
            var paymentServices = new PaymentServices();
            var payments = paymentServices.GetPayments(PaymentEntrance.开单, false, false);

            // A null repository result becomes an empty list, so no batches are looped and the
            // method returns false.
            var abnormalTicketPaymens = ticketRepository.GetAbnormalTicketPaymentsBy(Ticket.UId)??new List<AbnormalTicketPayment>();
            var abGroup = abnormalTicketPaymens.GroupBy(o=>o.PaymentProcessBatchId);
            // Each batch must hold exactly one record. A batch with more or fewer records ends the
            // whole method with false, without trying later batches.
            foreach (var abTicketPayment in abGroup)
            {
                if(abTicketPayment.Count() > 1)
                {
                    return false;
                }

                if (abTicketPayment.Count() != 1)
                {
                    return false;
                }

                var currentAbnormalTicketPayment = abTicketPayment.FirstOrDefault();
                if (currentAbnormalTicketPayment == null)
                {
                    return false;
                }

                var payment = payments.FirstOrDefault(o => o.GetPaymentCode() == currentAbnormalTicketPayment.PayMethodCode && o is IAbnormalPayment);
                if (payment == null)
                {
                    // No matching implementation sets the message and moves on to the next batch.
                    // If no later batch is submitted, the method returns false with this message.
                    message = string.Format("{0}不支持单据补传！".Localize(), currentAbnormalTicketPayment.GetPayMethodName());
                }
                else if (abTicketPayment.All(o => o.AbnormalState == (int)AbnormalTicketPaymentState.支付结果不明确 || o.AbnormalState == (int)AbnormalTicketPaymentState.付款失败))
                {
                    // A null retry count counts as 0, so null becomes 1 and 3 becomes 4. The count
                    // and time are set on the record before it is converted and submitted.
                    currentAbnormalTicketPayment.RetryCount = (currentAbnormalTicketPayment.RetryCount ?? 0) + 1;
                    currentAbnormalTicketPayment.LastRetryTime = System.DateTime.Now;

                    var ticketPayment = (payment as IAbnormalPayment).GenerateTicketPaymentBy(currentAbnormalTicketPayment);
                    var result = ObjectsContainer.GetObject<ITicketServices>().SubmitAbnormalTicket(Ticket, new List<TicketPayment> { ticketPayment }, ref message);
                    if(result)
                    {
                        // On success the ticket's abnormal state is set to the record's own
                        // AbnormalState value, not to 正常.
                        ticketRepository.UpdateTicketSentState(Ticket.UId, 0);
                        ticketRepository.UpdateTicketIsComplete(Ticket.UId, 1);
                        ticketRepository.UpdateTicketAbnormalState(Ticket.UId, currentAbnormalTicketPayment.AbnormalState);
                    }

                    return result;
                }
            }

            // Reached when there are no batches, or when no batch matched an implementation in an
            // accepted state.
            return false;

        }
        #endregion
    }
}
