/*
 * Confirms the outcome of a payment that timed out, for a ticket in state 网络连接超时 with exactly one
 * abnormal payment record in that same state. CanExecute runs the base check first and then these
 * checks. ExecuteCore repeats the checks and throttles retries. It then bumps the retry counter
 * and asks the matching IAbnormalPayment implementation through QueryPayResult. Its three-way
 * answer drives the rest: true confirms the payment and marks the record 支付成功. False marks it 付款失败
 * and submits the ticket as abnormal. Null leaves it pending until 60 retries, then escalates it
 * to 支付结果不明确. When submitting an abnormal ticket fails, the ticket is set to 需要补传, which is the
 * state UploadTicketProcess handles.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 支付确认过程
    /// </summary>
    class WaittingPayTicketProcess : UploadAbnormalPayTicketProcess
    {
        public WaittingPayTicketProcess(Ticket ticket) : base(ticket)
        {

        }

        #region Override members of TicketProcess
        public override bool CanExecute(out string message)
        {
            // A base failure returns its own message unchanged.
            if (!base.CanExecute(out message))
            {
                return false;
            }

            if (Ticket.AbnormalState != (int)EnumAbnomalTicketState.网络连接超时)
            {
                message = "不支持的异常单据类型！".Localize();
                return false;
            }


            // Keeps only records still in 网络连接超时; a null result counts as empty.
            var abnormalTicketPaymens = (ObjectsContainer.GetObject<ITicketRepository>().GetAbnormalTicketPaymentsBy(Ticket.UId)??new List<AbnormalTicketPayment>())
                                .Where(o => o.AbnormalState == (int)AbnormalTicketPaymentState.网络连接超时)
                                .ToList();
            if (!abnormalTicketPaymens.Any())
            {
                message = "未发现可以补单的支付信息！".Localize();
                return false;
            }

            // When several timed-out records exist, none is chosen, and the ticket is rejected.
            if (abnormalTicketPaymens.Count != 1)
            {
                message = "异常：发现多笔可以补单的支付信息！".Localize();
                return false;
            }

            return true;
        }

        protected override bool ExecuteCore(out string message)
        {
            
            var ticket = Ticket;
            message = "";
            var repository = ObjectsContainer.GetObject<ITicketRepository>();
            // The records are read and checked again, so ExecuteCore does not rely on an earlier
            // CanExecute call.
            var abnormalTicketPaymens = (repository.GetAbnormalTicketPaymentsBy(ticket.UId)??new List<AbnormalTicketPayment>())
                                .Where(o => o.AbnormalState == (int)AbnormalTicketPaymentState.网络连接超时)
                                .ToList();
            if (!abnormalTicketPaymens.Any())
            {
                message = "未发现可以补单的支付信息！".Localize();
                return false;
            }

            if (abnormalTicketPaymens.Count != 1)
            {
                message = "异常：发现多笔可以补单的支付信息！".Localize();
                return false;
            }

            var ticketPayments = new List<TicketPayment>();
            var desciption = string.Empty;
            // Holds the query outcome: true for paid, false for failed, null for unknown.
            bool? paymentSuccess = null;
            var paymentServices = new PaymentServices();
            var payments = paymentServices.GetPayments(PaymentEntrance.开单, false, false);
            // After the checks above, the list holds exactly one record, so this loop body runs at
            // most once.
            foreach (var abTicketPayment in abnormalTicketPaymens.OrderByDescending(o=>o.CreateTime).GroupBy(o=>o.PaymentProcessBatchId))
            {
                paymentSuccess = null;
                ticketPayments.Clear();
                desciption = string.Empty;

                if(abTicketPayment.Count() != 1)
                {
                    continue;
                }

                var currentAbnormalTicketPayment = abTicketPayment.FirstOrDefault();
                if(currentAbnormalTicketPayment == null)
                {
                    continue;
                }


                #region 给补单进行限速
                // Throttles attempts. With RetryCount at 30 or below, a retry less than 10 seconds
                // after the last is skipped: RetryCount 5 with a last retry 4 seconds ago skips,
                // and the method returns false with an empty message. A null RetryCount or a null
                // LastRetryTime makes both lifted comparisons false, so that record is never
                // throttled.
                if (currentAbnormalTicketPayment.RetryCount <= 30 && currentAbnormalTicketPayment.LastRetryTime != null && (System.DateTime.Now - currentAbnormalTicketPayment.LastRetryTime) < TimeSpan.FromSeconds(10))
                {
                    continue;
                }

                // Above 30 retries the gap becomes 60 seconds: RetryCount 31 with a last retry 45
                // seconds ago is skipped.
                if (currentAbnormalTicketPayment.RetryCount > 30 && currentAbnormalTicketPayment.LastRetryTime != null && (System.DateTime.Now - currentAbnormalTicketPayment.LastRetryTime) < TimeSpan.FromSeconds(60))
                {
                    continue;
                }
                #endregion

                {
                    // Stamped before the query, so the next throttle check measures from this
                    // attempt.
                    currentAbnormalTicketPayment.RetryCount = (currentAbnormalTicketPayment.RetryCount ?? 0) + 1;
                    currentAbnormalTicketPayment.LastRetryTime = System.DateTime.Now;

                    var payment = payments.FirstOrDefault(o => o.GetPaymentCode() == currentAbnormalTicketPayment.PayMethodCode && o is IAbnormalPayment);
                    if (payment == null)
                    {
                        //当前异常的支付方式,系统不支持查询支付结果
                        desciption = string.Format("{0}不支持查询支付结果！".Localize(), currentAbnormalTicketPayment.GetPayMethodName());
                        currentAbnormalTicketPayment.Remark = string.Format("[补单] {0}".Localize(), desciption);

                        // The record is saved with an explanatory remark. With a single batch, the
                        // method then ends with false.
                        repository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment> { currentAbnormalTicketPayment });
                        continue;
                    }

                    var ticketPayment = (TicketPayment)null;
                    // Besides the tri-state result, this fills ticketPayment and the description
                    // text.
                    paymentSuccess = (payment as IAbnormalPayment).QueryPayResult(currentAbnormalTicketPayment, out ticketPayment, out desciption);
                    if (paymentSuccess == true)
                    {
                        ticketPayments.Add(ticketPayment);
                        // The confirmed payment goes through OnPaySuccess first. The record then
                        // takes the local order number from the queried payment and is saved as
                        // 支付成功.
                        OnPaySuccess(ticket, ticketPayments, 2);

                        currentAbnormalTicketPayment.LocalOrderNo = ticketPayment.localOrderNo;
                        currentAbnormalTicketPayment.PayStatus = (int)PayResultEnum.PaySuccess;
                        currentAbnormalTicketPayment.Remark = "[补单] 付款成功！".Localize();
                        currentAbnormalTicketPayment.AbnormalState = (int)AbnormalTicketPaymentState.支付成功;
                        repository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment> { currentAbnormalTicketPayment });

                        return true;
                        
                    }
                    else if (paymentSuccess == false)
                    {
                        // The provider's raw text is kept in ErrorMessage, while message and
                        // Remark get the wrapped text.
                        currentAbnormalTicketPayment.ErrorMessage = desciption;
                        desciption = string.Format("付款失败！（{0}）".Localize(), desciption);
                        message = desciption;
                        currentAbnormalTicketPayment.PayStatus = (int)PayResultEnum.PayFailure;
                        currentAbnormalTicketPayment.Remark = string.Format("[补单] {0}".Localize(), message);
                        currentAbnormalTicketPayment.AbnormalState = (int)AbnormalTicketPaymentState.付款失败;
                        repository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment> { currentAbnormalTicketPayment });

                        // The record is saved as 付款失败 before the ticket is submitted. The ticket
                        // becomes 付款失败 if submitting succeeds, and 需要补传 otherwise. Submitting
                        // overwrites desciption but not message, and the method returns false
                        // either way.
                        ticketPayment = (payment as IAbnormalPayment).GenerateTicketPaymentBy(currentAbnormalTicketPayment);
                        if (SubmitAbnormalTicket(ticket, new List<TicketPayment> { ticketPayment }, 1, out desciption))
                        {
                            repository.UpdateTicketAbnormalState(ticket.UId, (int)EnumAbnomalTicketState.付款失败);
                        }
                        else
                        {
                            repository.UpdateTicketAbnormalState(ticket.UId, (int)EnumAbnomalTicketState.需要补传);
                        }

                        return false;
                    }
                    else
                    {
                        // Falls back to a timeout message when the query gave no description.
                        message = string.IsNullOrEmpty(desciption) ? "网络超时，未能查询到支付结果！".Localize() : desciption;
                        currentAbnormalTicketPayment.PayStatus = (int)PayResultEnum.PayException;
                        currentAbnormalTicketPayment.Remark = string.Format("[补单] {0}".Localize(), message);
                        // The record keeps state 网络连接超时, so later calls query again under the
                        // throttle.
                        repository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment> { currentAbnormalTicketPayment });

                        // Escalation starts when the counter reaches 60, for example when a record
                        // at 59 is bumped to 60 on this call. The record becomes 支付结果不明确, which
                        // UploadTicketProcess accepts. The ticket is then submitted and set to
                        // 支付结果不明确, or to 需要补传 if submitting fails.
                        if (currentAbnormalTicketPayment.RetryCount >= 60)
                        {
                            currentAbnormalTicketPayment.AbnormalState = (int)AbnormalTicketPaymentState.支付结果不明确;
                            repository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment> { currentAbnormalTicketPayment });

                            ticketPayment = (payment as IAbnormalPayment).GenerateTicketPaymentBy(currentAbnormalTicketPayment);
                            if (SubmitAbnormalTicket(ticket, new List<TicketPayment> { ticketPayment }, 1, out desciption))
                            {
                                repository.UpdateTicketAbnormalState(ticket.UId, (int)EnumAbnomalTicketState.支付结果不明确);
                            }
                            else
                            {
                                repository.UpdateTicketAbnormalState(ticket.UId, (int)EnumAbnomalTicketState.需要补传);
                            }

                            return false;
                        }
                    }
                }
            }

            // Reached when the attempt was throttled, when no implementation matched, or when the
            // result is unknown below 60 retries.
            return false;

        }
        #endregion
    }
}
