/*
 * Asks the payment providers whether a ticket's abnormal payments in state 3 were actually paid,
 * and records the answer on each payment record. CanExecute needs such a payment, at least one
 * ticket payment, and a provider implementing IAbnormalPayment for one of the ticket's abnormal
 * payments. ExecuteCore throttles repeat queries per record using RetryCount and LastRetryTime. A
 * confirmed payment moves a record to state 5 and a confirmed failure moves it to -1. An
 * undetermined result keeps it in state 3 until MaxRetryCount attempts leave it at -2.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace PeltaLin.PaymentModule.Models
{
    class QueryPayResultTicketProcess : TicketProcess
    {
        /// <summary>
        /// Attempt limit after which an undetermined result moves a record to abnormal state -2.
        /// </summary>
        protected const int MaxRetryCount = 60;

        public QueryPayResultTicketProcess(Ticket ticket) : base(ticket)
        {

        }

        public override bool CanExecute(out string message)
        {
            message = string.Empty;

            IEnumerable<AbnormalTicketPayment> offLineAbnormalTicketPayments = ObjectsContainer.GetObject<ITicketRepository>().GetAbnormalTicketPaymentsBy(Ticket.UId) ?? new List<AbnormalTicketPayment>();

            if (!offLineAbnormalTicketPayments.Any(o => o.AbnormalState == 3))
            {
                message = "未发现可以补单的支付信息！".Localize();
                return false;
            }

            IEnumerable<TicketPayment> ticketPayments = ObjectsContainer.GetObject<ITicketPaymentRepository>().GetTicketPaymentsByTicketUId(Ticket.UId);
            // If there are no ticket payments, the check fails with an empty message.
            if (ticketPayments == null || ticketPayments.Count() <= 0)
            {
                return false;
            }

            {                
                var payServices = new PaymentServices();

                var payments = payServices
                    .GetPayments(PaymentEntrance.RefundWhenOrderPayStatusChange);

                bool hasAbnormalPayment = false;
                // This search covers every abnormal payment of the ticket, not only those in state
                // 3. One provider match is enough.
                foreach (var abnormalTicketPayment in offLineAbnormalTicketPayments)
                {
                    var payment = payments.FirstOrDefault(o => o.GetPaymentCode() == abnormalTicketPayment.PayMethodCode && o is IAbnormalPayment);
                    if (payment != null)
                    {
                        hasAbnormalPayment = true;
                        break;
                    }
                }

                if (!hasAbnormalPayment)
                {
                    message = "未找到支持查询支付结果的异常支付信息！".Localize();
                    return false;
                }
            }

            return true;
        }

        protected override bool ExecuteCore(out string message)
        {
            message = "";

            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

            var offLineAbnormalTicketPayments = (ticketRepository.GetAbnormalTicketPaymentsBy(Ticket.UId) ?? new List<AbnormalTicketPayment>())
                .Where(o => o.AbnormalState == 3).ToList();
            string error = String.Empty;

            {                
                var payServices = new PaymentServices();

                var payments = payServices
                    .GetPayments(PaymentEntrance.RefundWhenOrderPayStatusChange);

                foreach (var currentAbnormalTicketPayment in offLineAbnormalTicketPayments)
                {
                    error = "";

                    // Throttle: a record with 30 or fewer attempts waits 10 seconds between
                    // queries, and one with more attempts waits 60. For example, RetryCount 31
                    // with the last try 40 seconds ago is skipped. A record with no RetryCount or
                    // no LastRetryTime is never skipped.
                    if (currentAbnormalTicketPayment.RetryCount != null
                       && currentAbnormalTicketPayment.RetryCount <= 30
                       && currentAbnormalTicketPayment.LastRetryTime != null
                       && (DateTime.Now - currentAbnormalTicketPayment.LastRetryTime) < TimeSpan.FromSeconds(10)) continue;

                    if (currentAbnormalTicketPayment.RetryCount != null
                       && currentAbnormalTicketPayment.RetryCount > 30
                       && currentAbnormalTicketPayment.LastRetryTime != null
                       && (DateTime.Now - currentAbnormalTicketPayment.LastRetryTime) < TimeSpan.FromSeconds(60)) continue;

                    // The attempt is counted and stamped before the provider lookup, so an
                    // unsupported method also advances its count. A null count starts at 1.
                    currentAbnormalTicketPayment.RetryCount = (currentAbnormalTicketPayment.RetryCount ?? 0) + 1;

                    currentAbnormalTicketPayment.LastRetryTime = DateTime.Now;

                    var payment = payments.FirstOrDefault(o => o.GetPaymentCode() == currentAbnormalTicketPayment.PayMethodCode
                        
                        && o is IAbnormalPayment);

                    if (payment == null)
                    {
                        error = string.Format("{0}不支持查询支付结果！".Localize(), TicketPaymentNameExtensions.GetPayMethodName(currentAbnormalTicketPayment));
                        currentAbnormalTicketPayment.Remark = string.Format("[查询支付结果] {0}".Localize(), error);
                        // Each record is saved on its own as soon as its outcome is known, so
                        // earlier results persist if a later record throws.
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                        continue;
                    }

                    TicketPayment payData = null;
                    // The nullable result has three outcomes, true, false or null, and each is
                    // handled in its own branch below.
                    var queryPayResult = (payment as IAbnormalPayment).QueryPayResult(currentAbnormalTicketPayment, out payData, out error);
                    if (queryPayResult == true)
                    {
                        // Paid: the record moves to state 5 and takes the provider's local order
                        // number from payData.
                        currentAbnormalTicketPayment.PayStatus = 1;
                        currentAbnormalTicketPayment.Remark = "[查询支付结果] 付款成功！开启手动退款！".Localize();
                        currentAbnormalTicketPayment.AbnormalState = 5;
                        currentAbnormalTicketPayment.LocalOrderNo = payData.localOrderNo;
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                    }
                    else if (queryPayResult == false)
                    {
                        // Confirmed failure: the provider's error is stored, and the record leaves
                        // the query set at state -1.
                        currentAbnormalTicketPayment.PayStatus = -1;
                        currentAbnormalTicketPayment.ErrorMessage = error;
                        message = string.Format("付款失败！（{0}）".Localize(), error);
                        currentAbnormalTicketPayment.Remark = string.Format("[查询支付结果] {0}".Localize(), message);
                        currentAbnormalTicketPayment.AbnormalState = -1;
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                    }
                    else
                    {
                        // Undetermined: the record stays in state 3 for another try. Once
                        // RetryCount reaches MaxRetryCount, for example on the 60th counted
                        // attempt, it becomes -2 instead.
                        currentAbnormalTicketPayment.PayStatus = 3;
                        message = string.IsNullOrEmpty(error) ? "网络超时，未能查询到支付结果！".Localize() : error;
                        currentAbnormalTicketPayment.Remark = string.Format("[查询支付结果] {0}".Localize(), message);

                        if (currentAbnormalTicketPayment.RetryCount >= MaxRetryCount)
                        {
                            currentAbnormalTicketPayment.AbnormalState = -2;
                        }
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                    }
                }
            }

            // Returns true whatever the outcomes. Message holds the text from the last failed or
            // undetermined record, or stays empty if there was none.
            return true;
        }
    }
}
