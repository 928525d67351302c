/*
 * Retries an abnormal return ticket. It fetches the ticket from the online history service, saves
 * it locally, links it to its source sale, and raises a refund event. The shared
 * AbnormalReturnTicketInfo holds the state, retry count, last retry time and error message.
 * GetRetryDelayMilliseconds reads that record to decide eligibility and wait time. CanExecute
 * needs a delay of exactly zero. Execute raises the count, queries the service, and then saves the
 * updated record on each outcome of the query.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using PosCheckout;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 拉取线上退货单数据进程
    /// </summary>
    class PullTicketProcess
    {
        /// <summary>
        /// This value caps the number of attempts. It is also reused as the 60-second retry
        /// interval once more than 30 retries have run.
        /// </summary>
        protected const int MaxRetryCount = 60;

        /// <summary>
        /// Execute mutates this record. GetRetryDelayMilliseconds can set the reference to null,
        /// after which nothing here is eligible.
        /// </summary>
        private AbnormalReturnTicketInfo _abnormalReturnTicketInfo;

        public PullTicketProcess(AbnormalReturnTicketInfo abnormalReturnTicketInfo)
        {
            _abnormalReturnTicketInfo = abnormalReturnTicketInfo;
        }

        /// <summary>
        /// 是否允许执行<see cref="Execute"/> 方法。接口必须实现该方法。
        /// </summary>
        /// <returns>如果允许执行，返回true，否则返回false。</returns>
        public bool CanExecute()
        {
            var retryDelayMilliseconds = GetRetryDelayMilliseconds();

            // A null delay means the record is not eligible. A positive delay means the retry is
            // not due yet.
            return retryDelayMilliseconds.HasValue && (retryDelayMilliseconds.Value <= 0);
        }

        /// <summary>
        /// Returns null when the record is not eligible, 0 when a retry is due, and otherwise the
        /// milliseconds left to wait. With releaseReferenceAfterRead, the reference is dropped in
        /// finally after any of these returns.
        /// </summary>
        public int? GetRetryDelayMilliseconds(bool releaseReferenceAfterRead=false)
        {
            try
            {
                if (_abnormalReturnTicketInfo == null ||
                string.IsNullOrWhiteSpace(_abnormalReturnTicketInfo.TicketSn)
                )
                    return null;

                // Only abnormal states 1 and 2 are retried. Any other state yields null.
                if ((_abnormalReturnTicketInfo.AbnormalState != 1)
                    &&
                    (_abnormalReturnTicketInfo.AbnormalState != 2))
                {
                    return null;
                }

                if (_abnormalReturnTicketInfo.RetryCount.HasValue && _abnormalReturnTicketInfo.RetryCount.Value >= MaxRetryCount)
                {
                    return null;
                }

                // A record that has never been retried is due immediately.
                if (!_abnormalReturnTicketInfo.LastRetryTime.HasValue)
                {
                    return 0;
                }
                // Example: with RetryCount 5, the interval is 10 s. If 4 s have passed since the
                // last retry, the result is 6000 ms. With RetryCount 31, the interval is 60 s.
                var maxSeconds = (_abnormalReturnTicketInfo.RetryCount ?? 0) <= 30 ? 10 : MaxRetryCount;

                var nextRetryTime = _abnormalReturnTicketInfo.LastRetryTime.Value.AddSeconds(maxSeconds);
                var waiting = (nextRetryTime - DateTime.Now).TotalMilliseconds;

                // An overdue time gives a negative wait, which is clamped to 0.
                return (int)Math.Max(0, waiting);
            }
            finally
            {
                if (releaseReferenceAfterRead)
                {
                    _abnormalReturnTicketInfo = null;
                }
            }
        }

        /// <summary>
        /// 执行进程。<see cref="CanExecute"/> 方法为真，该方法才可执行。
        /// </summary>
        /// <returns>如果执行成功，返回true，否则返回false。</returns>
        public bool Execute()
        {
            if (!CanExecute())
            {
                return false;
            }

            string message = string.Empty;
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            // The count and time are raised before the query, so failed attempts also count toward
            // the cap and the next delay. They are persisted only by a later save.
            _abnormalReturnTicketInfo.RetryCount = (_abnormalReturnTicketInfo.RetryCount ?? 0) + 1;
            _abnormalReturnTicketInfo.LastRetryTime = DateTime.Now;

            var ticketSn = _abnormalReturnTicketInfo.TicketSn;

            var customerService = ObjectsContainer.GetObject<ICustomerServices>();
            TicketAddRequestModel.Ticket tmpTicket = null;
            bool tmpOnlineRefund = false;
            // The query runs under the current cashier's user id. tmpOnlineRefund later decides
            // how a failed query is recorded.
            if (customerService.GetTicketItemHistory(new QueryTicketDetailRequestModel(Cashier.Current.UserId, ticketSn)
                ,out tmpTicket,out tmpOnlineRefund, out message)
                )
            {
                _abnormalReturnTicketInfo.ErrorMessage = string.Empty;

                if (tmpTicket != null)
                {
                    var isRefundOrder = false;
                    // The event is flagged as a refund order only when the prior state was
                    // CreateClientTicketSucceed.
                    if (_abnormalReturnTicketInfo.AbnormalState==(int)AbnormalTicketState.CreateClientTicketSucceed)
                    {
                        isRefundOrder = true;
                    }

                    // The prior state is kept so that either failed save below can restore it and
                    // leave the record retryable.
                    var abnormalState = _abnormalReturnTicketInfo.AbnormalState;
                    _abnormalReturnTicketInfo.AbnormalState = (int)AbnormalTicketState.End;
                    var ticketServices = ObjectsContainer.GetObject<ITicketServices>();

                    List<TicketItem> ticketItems = null;
                    List<TicketPayment> ticketPayments = null;
                    var tmpClientTicket = ticketServices.ConvertRequestToTicket(tmpTicket, out ticketItems, out ticketPayments);

                    // The customer lookup is skipped when customerUid is 0 or the conversion
                    // produced no ticket.
                    if(tmpTicket.customerUid!=0 && tmpClientTicket != null)
                    {
                        // A null response or a customer with UId 0 leaves the ticket without
                        // customer data.
                        var customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(tmpTicket.customerUid, 0)?.data;
                        if (customer != null && customer.UId != 0)
                        {
                            tmpClientTicket.Customer = JsonHelper.ToJson(customer);
                            tmpClientTicket.CustomerNumber = customer.Number;
                            //添加SDK客户对象
                            tmpClientTicket.SdkCustomer = customer;
                        }
                    }

                    // On save failure the state goes back to what it was and is persisted with
                    // the error, so this ticket is pulled again.
                    if (!ticketRepository.AddTicket(tmpClientTicket, ticketPayments, ticketItems))
                    {
                        message = "保存退货单失败！".Localize();
                        _abnormalReturnTicketInfo.ErrorMessage = message;
                        _abnormalReturnTicketInfo.AbnormalState = abnormalState;
                        ticketRepository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>() { _abnormalReturnTicketInfo });

                        Logger.Error(string.Format("保存退货单失败：{0}", tmpClientTicket.UId));
                        return false;
                    }

                    // A failed link restores the prior state and is saved with the error, like a
                    // failed ticket save.
                    if(!ticketRepository.AddTicketSellReturnRelation(tmpClientTicket.UId,_abnormalReturnTicketInfo.SourceTicketUid,true))
                    {
                        message = string.Format("关联退货单失败：{0}，{1}".Localize(), tmpClientTicket.UId, _abnormalReturnTicketInfo.SourceTicketUid);
                        _abnormalReturnTicketInfo.ErrorMessage = message;
                        _abnormalReturnTicketInfo.AbnormalState = abnormalState;
                        ticketRepository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>() { _abnormalReturnTicketInfo });

                        return false;
                    }

                    // The End state is persisted only after both the ticket and the link have been
                    // saved.
                    ticketRepository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>() { _abnormalReturnTicketInfo });

                    //发布全部退款事件
                    var ticketPaymentRepository = ObjectsContainer.GetObject<ITicketPaymentRepository>();
                    // The source sale's ticket, items and payments are reloaded so the event
                    // carries both the return and its source.
                    var ticketSource = ticketRepository.GetByTicketUid(_abnormalReturnTicketInfo.SourceTicketUid);
                    var ticketItemsSource = ticketRepository.GetTicketItemByTicketId(_abnormalReturnTicketInfo.SourceTicketUid);
                    IEnumerable<TicketPayment> ticketPaymentsSource = ticketPaymentRepository.GetTicketPaymentsByTicketUId(_abnormalReturnTicketInfo.SourceTicketUid);
                    TicketHasBeenRefundedEvent.Current.RaiseEvent(new TicketHasBeenRefundedEventArgs() { IsBackgroundRefund=true,IsRefundOrder = isRefundOrder, Ticket = tmpClientTicket, TicketItems = ticketItems, TicketPayments = ticketPayments, TicketSource = ticketSource, TicketItemsSource = ticketItemsSource, TicketPaymentsSource = ticketPaymentsSource });
                }
                else
                {
                    // A successful query that returned no ticket is recorded as Fail with a fixed
                    // error text.
                    _abnormalReturnTicketInfo.AbnormalState = (int)AbnormalTicketState.Fail;
                    _abnormalReturnTicketInfo.ErrorMessage = "接口返回null";
                    ticketRepository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>() { _abnormalReturnTicketInfo });
                }
            }
            else
            {
                // When the service gave no message, a timeout message naming the ticket Sn is
                // used.
                message = string.IsNullOrWhiteSpace(message) ? string.Format("从线上查询单据超时：{0}".Localize(), ticketSn) : message;
                _abnormalReturnTicketInfo.ErrorMessage = message;
                // For an online refund, the state is kept so the record is retried. It becomes
                // Timeout once the count reaches 60. Any other failure is marked Fail.
                if (tmpOnlineRefund)
                {
                    if (_abnormalReturnTicketInfo.RetryCount>= MaxRetryCount)
                    {
                        _abnormalReturnTicketInfo.AbnormalState= (int)AbnormalTicketState.Timeout;
                    }
                }
                else
                {
                    _abnormalReturnTicketInfo.AbnormalState = (int)AbnormalTicketState.Fail;
                }
                ticketRepository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>() { _abnormalReturnTicketInfo });
            }

            // True means only that an attempt ran. Query failures also return true, and their
            // outcome is held in the saved record.
            return true;
        }
    }
}
