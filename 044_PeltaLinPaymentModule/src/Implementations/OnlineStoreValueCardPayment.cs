/*
 * Pays from a member's stored-value card through MemberPayService. DoPay creates a fresh PaymentId
 * and sends the payment. If the service reports it as pending, DoPay polls QueryPayResult every
 * half second until a final status is reached. Cannel, DoPay's polling step and the shared
 * PayStatus are coordinated by _cancelSyncObject and the _cancelWait flag, so a cancel can stop
 * polling mid-way. The localOrderNo returned on success is kept for the later refund (DoRefund)
 * and for the ticket built by BuildTicketPayment. ResetPayStatus must run before reusing the
 * instance, because it clears the cancel flag that would otherwise end the next poll at once.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using System;
using System.Threading;
using System.Windows;

namespace PeltaLin.PaymentModule.Implementations
{
    class OnlineStoreValueCardPayment : StoreValueCardPayment, IPaymentCallable
    {       
        public long PaymentId { get; private set; }

        /// <summary>
        /// Held by Cannel for its whole call and by each DoPay polling step, so a status query and
        /// a cancel never change PayStatus at the same time.
        /// </summary>
        private object _cancelSyncObject = new object();

        /// <summary>
        /// Read by DoPay's polling loop before it takes the lock. Once set, the loop stops at its
        /// next pass, and it stays set until ResetPayStatus clears it.
        /// </summary>
        private bool _cancelWait = false;
        private MemberPayService _memberPayService = new MemberPayService();
        /// <summary>
        /// Set only when a pay or query response reports status 3, and cleared at the start of each
        /// DoPay. DoRefund and the ticket use this value.
        /// </summary>
        private string _localOrderNo;


        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // The flag is raised before waiting for the lock, so a polling loop that is between
            // queries stops without running another query.
            _cancelWait = true;
            lock (_cancelSyncObject)
            {
                // Nothing has been sent to the service since the last reset or cancel, so the
                // payment is simply marked Canceled without a remote call.
                if (!HasPayAction)
                {
                    PayStatus = PayStatus.Canceled;
                    return true;
                }

                string errorInfo = "";
                int timeout = this.GetPayTimeout();

                bool isSuccess = false;

                try
                {
                    var input = new MemberPayCancelRequestModel();
                    input.paymentId = PaymentId;
                    input.payMethodCode = paymentCode;
                    input.payPrice = PayAmount;

                    MemberPayCancelResponseModel output = null;
                    // The cancel refers to the same PaymentId, method code and amount as the
                    // original pay request.
                    isSuccess = _memberPayService.Cancel(input, timeout, out output, out errorInfo);

                    if (isSuccess)
                    {
                        PayStatus = PayStatus.Canceled;
                    }
                    else
                    {
                        PayStatus = PayStatus.Error;
                        isSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = string.Format("调用{0}支付方式时出错！信息：".Localize(), PaymentName) + ex.Message;
                    PayStatus = PayStatus.Error;
                    isSuccess = false;
                }

                // Whatever the cancel outcome, a later Cannel call will not contact the service
                // again.
                HasPayAction = false;

                if ((int)PayStatus != (int)PayStatus.Canceled && String.IsNullOrEmpty(errorInfo))
                {
                    errorInfo = "取消失败！".Localize();
                }
                if (!string.IsNullOrWhiteSpace(errorInfo) && checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep() { IsSuccess = isSuccess, Message = errorInfo, MessageSource = "CannelMessage", Sender = this });
                }

                // Once a cancel has been attempted, the method returns false whatever the outcome;
                // the result is carried by PayStatus and the progress callback.
                return false;
            }
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        public bool HasPayAction { get; private set; }

        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            // This check runs outside the try block, so a missing customer, or one with UId of
            // zero or less, surfaces as an ArgumentException rather than through the callback.
            if (Customer == null || Customer.UId <= 0)
            {
                throw new ArgumentException("Customer");
            }

            string errorInfo = "";

            bool isSuccess = false;

            try
            {
                PayStatus = PayStatus.Paying;

                int timeout = this.GetPayTimeout();

                // Each attempt gets a new id, which the query, cancel and refund calls later use
                // to refer to this payment.
                PaymentId = UIdGenerator.CreateNew();

                var input = new MemberPayRequestModel();
                input.customerUid = Customer.UId;
                input.code = Customer.UId;
                input.paymentId = PaymentId;
                input.payMethodCode = paymentCode;
                input.amount = PayAmount;

                input.orderSource = "pc";

                // Set before the remote call, so a cancel issued while the call is in flight still
                // asks the service to cancel.
                HasPayAction = true;
                _localOrderNo = string.Empty;

                MemberPayResponseModel output = null;
                isSuccess = _memberPayService.Pay(input, timeout, out output, out errorInfo);
                if (isSuccess)
                {
                    // Response status 0 means the payment is still pending and must be polled, and
                    // 3 means it is already paid. Any other value, or a null output, ends as
                    // Error.
                    if (output?.payStatus == 0)
                    {
                        var queryFailedTimes = 0;
                        var payStatus = this.PayStatus;
                        // Timeout is included so the loop survives a single slow query. A Timeout
                        // is never stored in PayStatus, so the next pass still sees Paying in
                        // PayStatus and queries again.
                        while (payStatus == PayStatus.Paying || payStatus == PayStatus.Timeout)
                        {
                            //如果取消的话，就取消循环
                            if (_cancelWait)
                            {
                                break;
                            }

                            lock (_cancelSyncObject)
                            {
                                // PayStatus is re-read under the lock because Cannel may have
                                // changed it to Canceled or Error while this thread was waiting.
                                payStatus = this.PayStatus;
                                //查询过程中被取消了。
                                if (payStatus != PayStatus.Paying)
                                {
                                    break;
                                }

                                payStatus = QueryPayResult(PaymentId);
                                //查询到成功，退出循环

                                if (payStatus == PayStatus.Paid)
                                {
                                    this.PayStatus = payStatus;
                                    break;
                                }

                                // A failed or refunded result ends the polling, so the payment
                                // takes that status instead of staying in Paying.
                                if (payStatus == PayStatus.Error || payStatus == PayStatus.Refunded)
                                {
                                    this.PayStatus = payStatus;
                                }


                                // Example: the query times out (count 1), then times out again
                                // (count 2), so the payment becomes Error. If a Paying result
                                // comes between the two, the count drops back to 0 first.
                                if (payStatus == PayStatus.Timeout)
                                {
                                    queryFailedTimes++;
                                    //如果检查超时，连续2次，直接退出支付。
                                    if (queryFailedTimes >= 2)
                                    {
                                        this.PayStatus = PayStatus.Error;
                                        break;
                                    }
                                }

                                //如果出现了不是检查超时，需要重新计数.
                                if (payStatus != PayStatus.Timeout)
                                {
                                    queryFailedTimes = 0;
                                }
                            }

                            // The sleep happens outside the lock, giving Cannel a chance to
                            // acquire it between queries.
                            Thread.Sleep(500);
                        }
                    }
                    else if (output?.payStatus == 3)
                    {
                        _localOrderNo = output.localOrderNo;

                        PayStatus = PayStatus.Paid;
                    }
                    else
                    {
                        PayStatus = PayStatus.Error;
                    }

                }
                else
                {
                    PayStatus = PayStatus.Error;
                }

            }
            catch (Exception ex)
            {
                errorInfo = string.Format("调用{0}支付方式时出错！信息：".Localize(), PaymentName) + ex.Message;
                PayStatus = PayStatus.Error;
            }


            // Any outcome other than Paid that carries no service message still gets a generic
            // failure text, so the callback always hears about a failure.
            if (PayStatus != PayStatus.Paid && String.IsNullOrEmpty(errorInfo))
            {
                errorInfo = "支付失败！".Localize();
            }
            if (!String.IsNullOrEmpty(errorInfo) && checkProgressCallback != null)
            {
                // IsSuccess reflects only whether the initial pay call succeeded, not the final
                // PayStatus; the return value is what tells whether the payment was paid.
                checkProgressCallback(new ProgressStep() { IsSuccess = isSuccess, Message = errorInfo, MessageSource = "DoPayMessage", Sender = this });
            }

            return (int)PayStatus == (int)PayStatus.Paid;
        }

        /// <summary>
        /// Maps one query response to a PayStatus: 0 to Paying, 3 to Paid, 6 to Refunded, and 7 or
        /// any other value to Error. A failed call or a null output also gives Error.
        /// </summary>
        private PayStatus QueryPayResult(long paymentId)
        {
            PayStatus resultStatus = PayStatus.Normal;

            string errorInfo = string.Empty;

            var input = new MemberPayQueryRequestModel();
            input.paymentId = paymentId;
            input.payMethodCode = paymentCode;
            MemberPayQueryResponseModel output = null;

            // Each query uses a fixed 8000 ms limit, independent of the configured pay timeout.
            var queryIsSuccess = _memberPayService.Query(input, 8000, out output, out errorInfo);
            // The timeout check comes first, so a timed-out query becomes Timeout, which lets
            // DoPay count it and retry instead of failing at once.
            if (errorInfo == PredefinedErrors.TimeOut)
            {
                resultStatus = PayStatus.Timeout;
            }
            else if (queryIsSuccess && output != null)
            {
                switch (output.payStatus)
                {
                    case 0:
                        resultStatus = PayStatus.Paying;
                        break;
                    case 3:
                        resultStatus = PayStatus.Paid;
                        // The order number is captured here as well, so a payment confirmed by
                        // polling can still be refunded and printed on the ticket.
                        _localOrderNo = output.localOrderNo;
                        break;
                    case 6:
                        resultStatus = PayStatus.Refunded;
                        break;
                    case 7:
                        resultStatus = PayStatus.Error;
                        break;
                    default:
                        resultStatus = PayStatus.Error;
                        break;
                }
            }
            else
            {
                resultStatus = PayStatus.Error;
            }

            return resultStatus;
        }

        /// <summary>
        /// Refunds the full PayAmount, identifying the payment by PaymentId and the stored local
        /// order number. If no status-3 response was seen, that order number is empty from DoPay's
        /// reset.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            int timeout = this.GetPayTimeout();
            msg = "";

            bool isSuccess = false;

            try
            {
                var input = new MemberPayRefundRequestModel();
                input.payMethodCode = paymentCode;
                input.refundAmount = PayAmount;
                input.localOrderNo = _localOrderNo;
                input.refundUid = PaymentId;

                MemberPayRefundResponseModel output = null;

                isSuccess = _memberPayService.Refund(input, timeout, out output, out msg);
                if (isSuccess)
                {
                    PayStatus = PayStatus.Refunded;
                }
                else
                {
                    PayStatus = PayStatus.Error;
                }
            }
            catch (Exception ex)
            {
                PayStatus = PayStatus.Error;
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), PaymentName) + ex.Message;
            }


            return isSuccess;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string errorInfo = string.Empty;
            // The string overload does the work; this overload only forwards its message to the
            // callback when one exists.
            bool isSuccess = DoRefund(out errorInfo);

            if (!string.IsNullOrEmpty(errorInfo) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep() { IsSuccess = isSuccess, Message = errorInfo, MessageSource = "DoRefundMessage", Sender = this });
            }

            return isSuccess;
        }

        /// <summary>
        /// Prepares the instance for a new attempt. Clearing _cancelWait matters because a leftover
        /// true value would make the next DoPay stop polling immediately.
        /// </summary>
        public override void ResetPayStatus()
        {
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
            _cancelWait = false;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            TicketPayment payment = base.BuildTicketPayment();

            payment.localOrderNo = _localOrderNo;

            return payment;
        }

        #region privates

        /// <summary>
        /// Reads the configured timeout in seconds and converts it to milliseconds. Example: "10"
        /// gives 10000. A blank or non-numeric value, or one of 3 or less, keeps the default of
        /// 4000.
        /// </summary>
        private int GetPayTimeout()
        {
            IUserConfigRepository repository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            int timeout = 4000;
            var timeoutString = repository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            int timeoutTemp = 0;
            if (!string.IsNullOrEmpty(timeoutString) && int.TryParse(timeoutString, out timeoutTemp) && timeoutTemp > 3)
            {
                timeout = timeoutTemp * 1000;
            }

            return timeout;
        }

        #endregion



    }
}
