/*
 * Recovers tickets flagged WaitPayAndPayError. CanExecute admits a ticket only if it passes the
 * base check, carries that abnormal state, is not pending, has no recorded TicketPayment, and has
 * at least one abnormal payment record in that state. ExecuteCore groups those records by payment
 * batch and handles only single-record batches. For each, it throttles by RetryCount and
 * LastRetryTime, queries the matching IAbnormalPayment implementation, and saves the record's
 * status, remark and abnormal state according to the result. A confirmed payment equal to the
 * ticket total on an open ticket goes to OnPaySuccess. A confirmed payment with a mismatched
 * amount, or on a completed ticket, is marked NeedCancelPayment. ExecuteCore returns false on
 * every path and reports outcomes through its message and the saved records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 等待支付且支付异常的单据：补查支付结果并更新异常付款状态
    /// </summary>
    class WaittingPayAndPayErrorNotUploadTicketProcess : UploadAbnormalPayTicketProcess
    {
        public WaittingPayAndPayErrorNotUploadTicketProcess(Ticket ticket)
            : base(ticket)
        {
        }

        public override bool CanExecute(out string message)
        {
            //是否有支付异常
            if (!base.CanExecute(out message)) { return false; }
            //支付异常为提交确认
            if (Ticket.AbnormalState != AbnormalState.WaitPayAndPayError.GetHashCode())
            {
                message = LocalizeExtensions.Localize("不支持的异常单据类型！", "PeltaLin.PaymentModule");
                return false;
            }

            //过滤只能清除未结单据
            if (Ticket.CompleteType == TicketStates.TICKET_COMPLETETYPE_PENDING.GetHashCode())
            {
                message = LocalizeExtensions.Localize("不支持的单据类型！", "PeltaLin.PaymentModule");
                return false;
            }

            //检查是否已支付
            var ticketPayments = ObjectsContainer.GetObject<ITicketPaymentRepository>()
                                                 .GetTicketPaymentsByTicketUId(Ticket.UId);
            // Any recorded TicketPayment counts as already paid. A null result counts as none.
            if (ticketPayments != null && ticketPayments.Any())
            {
                message = LocalizeExtensions.Localize("该单据已支付！", "PeltaLin.PaymentModule");
                return false;
            }

            //检查是否需要补查
            var abnormalTicketPayments = ObjectsContainer.GetObject<ITicketRepository>()
                                                         .GetAbnormalTicketPaymentsBy(Ticket.UId) ??
                                         new List<AbnormalTicketPayment>();
            // A null record list from the repository is handled as empty, so the check fails with
            // the "nothing to recover" message instead of throwing.
            if (!abnormalTicketPayments.Any(o => o.AbnormalState == AbnormalState.WaitPayAndPayError.GetHashCode()))
            {
                message = LocalizeExtensions.Localize("未发现可以补单的支付信息！", "PeltaLin.PaymentModule");
                return false;
            }

            return true;
        }

        protected override bool ExecuteCore(out string message)
        {
            //1、查询父单支付结果
            //2、成功则上传单据
            //3、全部失败且无付款记录则标记为需取消

            var ticket = Ticket;
            message = "";

            //同一父单笔支付结果
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            var abnormalTicketPayments = ticketRepository.GetAbnormalTicketPaymentsBy(ticket.UId) ??
                                         new List<AbnormalTicketPayment>();
            // Every record in this list is an object that the loop below changes, so the final All
            // check sees the states set during this run.
            abnormalTicketPayments = abnormalTicketPayments.Where(o =>
                                                           o.AbnormalState == AbnormalState.WaitPayAndPayError.GetHashCode())
                                                           .ToList();
            if (!abnormalTicketPayments.Any())
            {
                message = LocalizeExtensions.Localize("未发现可以补单的支付信息！", "PeltaLin.PaymentModule");
                return false;
            }

            var ticketPayments = new List<TicketPayment>();
            string errorMsg = string.Empty;
            // The query result has three states: true means paid, false means failed or cancelled,
            // and null means unknown (for example a timeout).
            bool? isQueryPayResult = null;


            PaymentServices paymentServices = new PaymentServices();
            // The list of payment implementations is loaded once and shared by every batch.
            var allPayments = paymentServices.GetPayments();

            // Batches are taken newest first. Only batches with exactly one record are processed;
            // a batch with several records is passed over unchanged.
            foreach (var queryAbnormalTicketPayments in
                abnormalTicketPayments.OrderByDescending(o => o.CreateTime)
                                      .GroupBy(o => o.PaymentProcessBatchId))
            {
                // This per-batch state is reset so that a result or error from one batch does not
                // leak into the next.
                isQueryPayResult = null;
                ticketPayments.Clear();
                errorMsg = string.Empty;

                //支付批次里只有一笔支付
                if (queryAbnormalTicketPayments.Count() == 1)
                {
                    var currentAbnormalTicketPayment = queryAbnormalTicketPayments.FirstOrDefault();
                    if(currentAbnormalTicketPayment == null){ continue;}

                    //避免每次单据进入都执行，需满足 (1、查询不超过30次，补查在10秒后 2、查询超过30次，补查在1分钟后)
                    if ((currentAbnormalTicketPayment.RetryCount <= 30
                        && currentAbnormalTicketPayment.LastRetryTime != null
                        &&(DateTime.Now- (currentAbnormalTicketPayment.LastRetryTime??DateTime.Now)) < TimeSpan.FromSeconds(10)))
                    {
                        continue;
                    }
                    if (currentAbnormalTicketPayment.RetryCount > 30
                        && currentAbnormalTicketPayment.LastRetryTime != null
                        && (DateTime.Now - (currentAbnormalTicketPayment.LastRetryTime ?? DateTime.Now)) < TimeSpan.FromSeconds(60))
                    {
                        continue;
                    }

                    // The retry counter and time are stamped before the query, so a failed or
                    // unknown query still counts. Every branch below saves the record. A null
                    // count becomes 1.
                    currentAbnormalTicketPayment.RetryCount = (currentAbnormalTicketPayment.RetryCount ?? 0) + 1;
                    currentAbnormalTicketPayment.LastRetryTime = DateTime.Now;
                    //查询单笔支付结果
                    var payment =
                        allPayments.FirstOrDefault(o => o.GetPaymentCode() == currentAbnormalTicketPayment.PayMethodCode 
                                                        && o is IAbnormalPayment);
                    if (payment == null)
                    {
                        // This text goes only into the saved remark; the out message is not
                        // changed, and the record stays in its waiting state.
                        errorMsg = string.Format(LocalizeExtensions.Localize("{0}不支持查询支付结果！", "PeltaLin.PaymentModule"),
                        currentAbnormalTicketPayment.GetPayMethodName());
                        currentAbnormalTicketPayment.Remark = string.Format(LocalizeExtensions.Localize("[补单] {0}", "PeltaLin.PaymentModule"), errorMsg);
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                        continue;
                    }

                    TicketPayment  ticketPayment= null;
                    isQueryPayResult = (payment as IAbnormalPayment).QueryPayResult(currentAbnormalTicketPayment, out ticketPayment, out errorMsg);
                    if (isQueryPayResult == true)   //付款成功
                    {
                        // Amounts must match exactly. For example, a ticket total of 100 with a
                        // confirmed payment of 80 is still marked NeedCancelPayment even though
                        // the money was taken.
                        if(ticket.TotalAmount != currentAbnormalTicketPayment.Amount)
                        {
                            currentAbnormalTicketPayment.LocalOrderNo = ticketPayment.localOrderNo;
                            currentAbnormalTicketPayment.PayStatus = PayStatus.Paid.GetHashCode();
                            currentAbnormalTicketPayment.Remark = string.Format(LocalizeExtensions.Localize("[补单] {0}", "PeltaLin.PaymentModule"),LocalizeExtensions.Localize("付款金额和单据金额不符！", "PeltaLin.PaymentModule"));
                            currentAbnormalTicketPayment.AbnormalState = AbnormalState.NeedCancelPayment.GetHashCode();
                            ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                        }
                        //单据未结单时 补查支付成功
                        else if (ticket.CompleteType == null)
                        {
                            currentAbnormalTicketPayment.LocalOrderNo = ticketPayment.localOrderNo;
                            currentAbnormalTicketPayment.PayStatus = PayStatus.Paid.GetHashCode();
                            currentAbnormalTicketPayment.Remark = LocalizeExtensions.Localize("[补单] 付款成功！", "PeltaLin.PaymentModule");
                            currentAbnormalTicketPayment.AbnormalState = ProcessState.UploadFinished.GetHashCode();
                            ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                               
                            ticketPayments.Add(ticketPayment);
                            // The list holds only this batch's payment because it was cleared at
                            // the top of the loop.
                            OnPaySuccess(ticket, ticketPayments, TicketEditingHandler.TicketFinished);
                        }
                        else
                        {
                            currentAbnormalTicketPayment.LocalOrderNo = ticketPayment.localOrderNo;
                            currentAbnormalTicketPayment.PayStatus = PayStatus.Paid.GetHashCode();
                            currentAbnormalTicketPayment.Remark = LocalizeExtensions.Localize("[补单] 付款成功！开启手动退款！", "PeltaLin.PaymentModule");
                            currentAbnormalTicketPayment.AbnormalState = AbnormalState.NeedCancelPayment.GetHashCode();
                            ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                        }
                    }
                    else if (isQueryPayResult == false) //付款已取消
                    {
                        // The raw gateway error is kept on the record, while the formatted text
                        // goes to the out message; a later batch may overwrite it.
                        currentAbnormalTicketPayment.ErrorMessage = errorMsg;
                        errorMsg = string.Format(LocalizeExtensions.Localize("付款失败！（{0}）", "PeltaLin.PaymentModule"), errorMsg);
                        message = errorMsg;

                        currentAbnormalTicketPayment.PayStatus = PayStatus.Failed.GetHashCode();
                        currentAbnormalTicketPayment.Remark = string.Format(LocalizeExtensions.Localize("[补单] {0}", "PeltaLin.PaymentModule"), message);
                        currentAbnormalTicketPayment.AbnormalState = AbnormalState.NoNeedToUpload.GetHashCode();
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                    }
                    else if (isQueryPayResult == null) //其他网络异常
                    {
                        // The abnormal state is left as WaitPayAndPayError, so later runs query
                        // this record again, subject to the throttle.
                        message = String.IsNullOrEmpty(errorMsg)?LocalizeExtensions.Localize("网络超时，未能查询到支付结果！", "PeltaLin.PaymentModule"): errorMsg;
                        currentAbnormalTicketPayment.PayStatus = PayStatus.Unknown.GetHashCode();
                        currentAbnormalTicketPayment.Remark = string.Format(LocalizeExtensions.Localize("[补单] {0}", "PeltaLin.PaymentModule"), message);
                        ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                        //查询次数超过60次，则停止查询，避免一直占用队列
                        if (currentAbnormalTicketPayment.RetryCount >= 60)
                        {
                            currentAbnormalTicketPayment.AbnormalState = AbnormalState.UploadFailed.GetHashCode();
                            ticketRepository.SaveAbnormalTicketPayments(new List<AbnormalTicketPayment>() { currentAbnormalTicketPayment });
                            return false;
                        }
                    }
                }
            }

            //所有的付款都失败。并且没有TicketPayment
            if (abnormalTicketPayments.All(o => o.AbnormalState < 0))
            {
                var paidTicketPayments = ObjectsContainer.GetObject<ITicketPaymentRepository>().GetTicketPaymentsByTicketUId(Ticket.UId);
                if (paidTicketPayments == null || !paidTicketPayments.Any())
                {
                    ticketRepository.UpdateTicketAbnormalState(ticket.UId, (int)AbnormalState.NeedCancel);
                }
            }
            // The result is always false, so callers learn the outcome from the message and from
            // the saved record and ticket states.
            return false;
        }
    }
}
