/*
 * Pays part of an order from a customer's deposit through the deposit service, and can cancel or
 * refund that charge. SetDeposit supplies the deposit, whose balance bounds Caculate and
 * GetMaxPayAmount, and Premise requires the cashier recharge setting to be "1". DoPay creates a
 * payment id and retries the service call while the service reports a timeout, holding
 * _cancelSyncObject so that Cannel must wait before sending its own request. Cannel and DoPay
 * share CancelWait and WaitPayResult: the cancel raises the flag and waits on the event, which the
 * pay loop signals after each attempt. DoRefund goes through a loaded OrderPayment when one
 * exists, and otherwise through the service by payment id.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Threading;

namespace PeltaLin.PaymentModule.Implementations
{
    class DepositPayment : RecordPayment, IPaymentCallable
    {
        /// <summary>
        /// The service is resolved once, when the object is created, and every service call below
        /// goes through it.
        /// </summary>
        private PeltaLin.Domain.Services.IDepositServices _depositServices = ObjectsContainer.GetObject<IDepositServices>(false);
        #region --

        protected object CancelSyncObject { get; private set; } = new object();
        #endregion
        #region --Constant Definition--
        /// <summary>
        /// These are timeouts in milliseconds. Cannel waits up to PAY_TIMEOUT plus CANCEL_TIMEOUT,
        /// 13000 ms, for a running pay attempt to finish.
        /// </summary>
        private const int REFUND_TIMEOUT = 8000;
        private const int CANCEL_TIMEOUT = 8000;
        /// <summary>
        /// 支付请求调用超时时间
        /// </summary>
        private const int PAY_TIMEOUT = 5000;

        /// <summary>
        /// 订金
        /// </summary>
        public const int PAYCODE = -1296;


        #endregion

        #region --Properties--
        /// <summary>
        /// Cannel creates this event only while a payment is paying or has timed out. DoPay sets it
        /// after each attempt, so the cancel can stop waiting early.
        /// </summary>
        protected ManualResetEvent WaitPayResult { get; private set; }

        /// <summary>
        /// Cannel sets this to ask the DoPay retry loop to stop before its next attempt, and clears
        /// it once it holds the lock.
        /// </summary>
        protected bool CancelWait { get; set; }
        #endregion

        public DepositPayment() 
            : base(PAYCODE, @"订金".Localize(), @"订金".Localize())
        {
            
        }

        #region --IPayment Members--

        public override bool Premise(out string msg)
        {
            msg = "";
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // The payment is available only when this setting equals "1". A missing setting
            // defaults to empty, which disables it.
            return systemSettingRepository.GetValue(SystemSettingKey.FR_SYSTEM_CASHIER_USE_RECHARGE, "") == "1";

        }

        /// <summary>
        /// Serialises DoPay and Cannel, so a cancel cannot send its request while the pay loop is
        /// running.
        /// </summary>
        private readonly object _cancelSyncObject = new object();
        /// <summary>
        /// Set by LoadOrderPaymentInfo and cleared by ResetPayStatus. When it is present, DoRefund
        /// refunds through it instead of the deposit service.
        /// </summary>
        private OrderPayment _orderPayment;
        #endregion


        #region --Methods--

        /// <summary>
        /// Only stores the deposit. A null deposit is accepted; it makes Caculate fail and
        /// GetMaxPayAmount return 0.
        /// </summary>
        public bool SetDeposit(DepositDTO deposit, out string msg)
        {
            msg = "";
            _deposit = deposit;
            return true;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            msg = string.Empty;
            context.ErrorCode = PaymentErrorCode.Normal;
            CurrentContext = context;
            // Without a deposit, a partial calculation zeroes PayAmount so that no earlier amount
            // remains, and both paths fail.
            if (_deposit == null)
            {
                if (!context.FullCheck)
                {
                    PayAmount = 0;
                }
                msg = @"未使用订金，请检查！".Localize();
                return false;
            }
            if (!base.Caculate(context, out msg))
            {
                return false;
            }
            if (context.FullCheck)
            {
                // In a full check, an amount above the balance is rejected rather than capped.
                if (this.PayAmount > _deposit.balance)
                {
                    msg = @"当前订金余额不足！".Localize();
                    return false;
                }
                return true;
            }
            else
            {
                // In a partial calculation the amount is capped rather than rejected. A request of
                // 300 against a balance of 200 sets PayAmount to 200, and BookAmount follows it.
                var requestAmount = Math.Abs(context.RequestPayAmount);
                if (requestAmount > _deposit.balance)
                {
                    PayAmount = _deposit.balance;
                }
                BookAmount = PayAmount;
                return true;
            }

        }

        public override decimal? GetMaxPayAmount(PaymentCaculateContext context)
        {
            if (_deposit == null)
            {
                return 0;
            }
            else
            {
                return _deposit.balance;
            }
        }

        private DepositDTO _deposit;

        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            // The flag is raised before taking the lock, so the pay loop, which holds the lock,
            // sees it and exits after its current attempt.
            this.CancelWait = true;
            if (this.PayStatus == PayStatus.Paying || this.PayStatus == PayStatus.Timeout || this.PayStatus == PayStatus.Timeout)
            {
                // A fresh event is waited on for up to 13000 ms. DoPay sets it after each service
                // call, so the wait normally ends once the running attempt returns.
                this.WaitPayResult = new ManualResetEvent(false);
                this.WaitPayResult.Reset();
                this.WaitPayResult.WaitOne(PAY_TIMEOUT + CANCEL_TIMEOUT);
                this.WaitPayResult.Dispose();
                this.WaitPayResult = null;
            }

            lock (_cancelSyncObject)
            {
                this.CancelWait = false;
                // When no pay request was ever sent, the cancel completes locally without calling
                // the service.
                if (!HasPayAction)
                {
                    PayStatus = PayStatus.Canceled;
                    return true;
                }
                if (string.IsNullOrWhiteSpace(this.PaymentIdString))
                {
                    PayStatus = PayStatus.Canceled;
                    return true;
                }
                var postData =
                     new DepositCancelRequestModel
                     {
                         paymentId = PaymentIdString,
                         uid = _deposit.uid,
                         cashierUid = Cashier.Current.UId
                     };
                // The cancel names the same payment id that DoPay sent, so the service can match
                // the charge.
                var ret = _depositServices.CancelDeposit(postData, CANCEL_TIMEOUT, out msg);
                if (ret)
                {
                    this.PayStatus = PayStatus.Canceled;
                }
                else
                {
                    this.PayStatus = PayStatus.Error;

                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        msg = @"取消失败！".Localize();
                    }
                    // Progress is reported only when the cancel fails. A default message is used
                    // when the service gave none.
                    if (!string.IsNullOrWhiteSpace(msg) && checkProgressCallback != null)
                    {
                        checkProgressCallback.Invoke(new ProgressStep { IsSuccess = ret, Message = msg, MessageSource = "CannelMessage", Sender = this });
                    }
                }

                // Cleared only after a cancel attempt that succeeded.
                if (ret)
                {
                    this.HasPayAction = false;
                }
                return ret;
            }
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        public bool HasPayAction { get; private set; }

        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            var success = false;
            if (this._deposit == null)
            {
                msg = @"未选择订金".Localize();
                PayStatus = PayStatus.Error;
            }
            else if (CurrentContext == null)
            {
                msg = @"支付上下文为空，无法完成支付！".Localize();
                PayStatus = PayStatus.Error;
            }
            else
            {
                try
                {
                    lock (_cancelSyncObject)
                    {
                        this.PayStatus = PayStatus.Paying;
                        // Each DoPay call creates a new payment id. Every retry below reuses it,
                        // and Cannel, DoRefund and the ticket use it later.
                        this._paymentId = UIdGenerator.CreateNew();

                        var requestModel = new DepositPayRequestModel
                        {
                            paymentId = PaymentIdString,
                            uid = _deposit.uid,
                            amount = PayAmount,
                            cashierUid = Cashier.Current.UId,
                            sn = CurrentContext.GetOrderSN()
                        };
                        // Retries while the service answers with the timeout message. Any other
                        // answer ends the loop, and a pending cancel ends it before the next try.
                        while (true)
                        {
                            if (CancelWait)
                            {
                                if (WaitPayResult != null)
                                {
                                    WaitPayResult.Set();
                                    Thread.Sleep(0);
                                }
                                break;
                            }
                            try
                            {
                                // Set before the call, so a later cancel sends a request to the
                                // service even if this call times out or throws.
                                this.HasPayAction = true;
                                success = _depositServices.PayDeposit(requestModel, DepositPayment.PAY_TIMEOUT, out msg);                               
                                if (msg == PredefinedErrors.TimeOut)
                                {
                                    PayStatus = PayStatus.Timeout;
                                    continue;
                                }
                                else
                                {
                                    if (success)
                                    {
                                        PayStatus = PayStatus.Paid;
                                    }
                                    else
                                    {
                                        PayStatus = PayStatus.Error;
                                    }
                                    break;
                                }
                            }
                            finally
                            {
                                // Runs after every attempt, including a timeout or an exception,
                                // to wake a waiting Cannel. It then pauses 500 ms, also before
                                // leaving the loop.
                                if (WaitPayResult != null)
                                {
                                    WaitPayResult.Set();
                                    Thread.Sleep(0);
                                }
                                Thread.Sleep(500);
                            }



                        }
                    }

                }
                catch (Exception err)
                {
                    // An exception leaves success false and becomes the message passed to the
                    // callback below.
                    msg = string.Format(@"调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + err.Message;
                }
            }

            // The callback fires whenever there is a message, whether or not the payment
            // succeeded.
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback.Invoke(new ProgressStep { IsSuccess = success, Message = msg, MessageSource = "DoPayMessage", Sender = this });
            }

            return success;
        }

        public bool DoRefund(out string msg)
        {
            msg = string.Empty;
            var ret = false;
            // A loaded order payment takes precedence over the deposit service for refunds.
            if (_orderPayment != null)
            {
                ret = _orderPayment.Refund(out msg);
                if (!ret && string.IsNullOrEmpty(msg))
                    msg = @"退订金给客户失败！".Localize();
            }
            else
            {
                if (string.IsNullOrEmpty(this.PaymentIdString))
                {
                    this.PayStatus = PayStatus.Error;
                    return false;
                }
                else
                {
                    ret = _depositServices.RefundDeposit(new DepositRefundRequestModel
                    {
                        uid = _deposit.uid,
                        paymentId = this.PaymentIdString,
                        cashierUid = Cashier.Current.UId
                    }, DepositPayment.REFUND_TIMEOUT, out msg);
                    if (!ret && string.IsNullOrEmpty(msg))
                        msg = @"退订金失败！".Localize();
                }
            }
            // Both refund routes end here: the status becomes Refunded on success and Error
            // otherwise.
            if (ret)
            {
                PayStatus = PayStatus.Refunded;

            }
            else
            {
                PayStatus = PayStatus.Error;
            }
            return ret;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            var success = false;
            try
            {
                // Exceptions from either refund route become a message for the callback, and
                // success stays false.
                success = this.DoRefund(out msg);
            }
            catch (Exception err)
            {
                msg = string.Format(@"调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + err.Message;
            }
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback.Invoke(new ProgressStep { IsSuccess = success, Message = msg, MessageSource = "DoRefundMessage", Sender = this });
            }

            return success;
        }

        public override void ResetPayStatus()
        {
            // Resets to Error and forgets both the pay action and any loaded order payment, so a
            // later Cannel completes locally.
            this.PayStatus = PayStatus.Error;
            this.HasPayAction = false;
            this._orderPayment = null;
        }
        #endregion

        #region --Deposit Handle Process--

        protected override TicketPayment BuildTicketPayment()
        {
            var ticketPayment = base.BuildTicketPayment();
            // The deposit uid becomes the local order number; it is null when no deposit is set.
            ticketPayment.localOrderNo = _deposit?.uid.ToString();
            ticketPayment.PaymentId = _paymentId;

            return ticketPayment;
        }

        public override bool LoadOrderPaymentInfo(OrderPayment orderPayment)
        {
            // A refund delegate is required because DoRefund calls it whenever an order payment is
            // loaded.
            if (orderPayment == null)
                throw new ArgumentNullException("orderPayment");
            if (orderPayment.Refund == null)
                throw new ArgumentException("orderPayment");
            this._orderPayment = orderPayment;
            return true;
        }

        private long _paymentId;
        /// <summary>
        /// This is the decimal text of the id, and it is "0" until DoPay runs.
        /// </summary>
        private string PaymentIdString
        {
            get
            {
                return _paymentId.ToString();
            }
        }
        #endregion

    }
}
