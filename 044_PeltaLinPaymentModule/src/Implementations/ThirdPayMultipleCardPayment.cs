/*
 * Pays, cancels, queries and refunds a sale with stored-value cards through a remote payment
 * service, and records the result on the ticket. SetUsePayCards picks the cards, Caculate checks
 * that their amounts cover the requested sum, and DoPay sends one request for all cards. If asked,
 * the user then enters a password or SMS code, and the code polls until the payment is settled.
 * The pay, wait and cancel responses are kept in fields. BuildTicketPayment, GetPaymentDiscounts,
 * GetLocalOrderNo and GetPaymentCode read these fields later, so they only give full results after
 * a pay or query call. Cannel and DoManualCompletion share one lock and the HasPayAction flag,
 * which a pay request sets and Cannel clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Threading.Tasks;
using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 可以混用卡项且卡项不影响营业金额的支付方式
    /// </summary>
    internal class ThirdPayMultipleCardPayment : RecordPayment, IPayment, IPayResultQueryable, ICardPayable
    {
        /// <summary>
        /// Cards chosen through SetUsePayCards. Their UseAmount values set PayAmount in Caculate
        /// and GetActualPayAmount, and they form the channel list in the pay request.
        /// </summary>
        private IEnumerable<IPayCard> useCards = null;
        /// <summary>
        /// Created only inside Cannel for one bounded wait, then disposed and set back to null.
        /// </summary>
        private ManualResetEvent manualResetEvent;
        /// <summary>
        /// Set by LoadOrderPaymentInfo from a stored payment. GetLocalOrderNo falls back to it only
        /// when neither server response has a local order number.
        /// </summary>
        private string localOrderNoOfRefund = null;
        //是否取消等待
        private bool cancelWait;
        /// <summary>
        /// Passed by reference to both the pay request and the wait-for-paying request, so both
        /// calls share the same delegate slot.
        /// </summary>
        private Delegate cannelDelegate = null;
        //取消时获取的结果
        private UnifiedPaymentCancelResponseModel unifiedPaymentCancelResult = null;
        /// <summary>
        /// Cannel starts a background result query only while this is false.
        /// </summary>
        protected bool waiting = false;
        //支付请求返回的结果
        private UnifiedPaymentPosScanClientResponseModel unifiedPaymentPosScanClientResult = null;
        //扫码查询返回的结果
        private WaitForUserPayingResponseModel waitForUserPayingResult = null;

        public ThirdPayMultipleCardPayment()
        {
            this.EnableUseCardReader = true;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one also puts PayStatus back to Normal.
        /// </summary>
        public ThirdPayMultipleCardPayment(Int32 payCode, String paymentName, String paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            this.EnableUseCardReader = true;
            this.PayStatus = PayStatus.Normal;
        }

        public IEnumerable<IPayCard> UsePayCards
        {
            get { return this.useCards; }
        }

        /// <summary>
        /// A new value is generated by each pay attempt, or copied in by LoadOrderPaymentInfo for
        /// refunds. GetPaymentIdText turns zero or negative values into an empty string.
        /// </summary>
        public Int64 PaymentId { get; private set; }

        /// <summary>
        /// Lock shared by Cannel and DoManualCompletion, so a cancel and a forced completion cannot
        /// change PayStatus at the same time.
        /// </summary>
        private object cancelSyncObject = new object();

        public override List<TicketPaymentDiscount> GetPaymentDiscounts()
        {
            var discounts = base.GetPaymentDiscounts();
            // The wait-for-paying response wins over the first pay response, and only one of them
            // adds discounts. Before conversion, its discountAmount is overwritten with
            // PaymentDiscountAmount. For example, receipt 100 minus third-party receipt 80 gives a
            // discount of 20.
            if (waitForUserPayingResult != null && waitForUserPayingResult.discountDetail != null)
            {
                waitForUserPayingResult.discountDetail.discountAmount = this.PaymentDiscountAmount;
                IEnumerable<TicketPaymentDiscount> unifiedPaymentDiscounts = waitForUserPayingResult.discountDetail.GetPaymentDiscounts(base.CurrentContext.ProductsForPaymentPlatform);
                discounts.AddRange(unifiedPaymentDiscounts);
            }
            else if (unifiedPaymentPosScanClientResult != null && unifiedPaymentPosScanClientResult.discountDetail != null)
            {
                unifiedPaymentPosScanClientResult.discountDetail.discountAmount = this.PaymentDiscountAmount;
                IEnumerable<TicketPaymentDiscount> unifiedPaymentDiscounts = unifiedPaymentPosScanClientResult.discountDetail.GetPaymentDiscounts(base.CurrentContext.ProductsForPaymentPlatform);
                discounts.AddRange(unifiedPaymentDiscounts);
            }
            return discounts;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            TicketPayment ticketPayment = base.BuildTicketPayment();
            // Change is fixed at zero, because Caculate requires the card amounts to equal the
            // amount due exactly.
            ticketPayment.OperateType = (short)TicketPaymentOperateType.Pay;
            ticketPayment.Change = 0;
            ticketPayment.PaymentId = this.PaymentId;
            // The wait response's external order number is used when it is non-empty. Otherwise
            // the pay response's number is used, which may be null.
            if (waitForUserPayingResult != null && !String.IsNullOrEmpty(waitForUserPayingResult.externalOrderNo))
            {
                ticketPayment.externalOrderNo = waitForUserPayingResult.externalOrderNo;
            }
            else
            {
                ticketPayment.externalOrderNo = unifiedPaymentPosScanClientResult?.externalOrderNo;
            }
            ticketPayment.localOrderNo = this.GetLocalOrderNo();
            // Coupon items follow the same preference. When neither response has voucher data, the
            // list stays null.
            if (waitForUserPayingResult != null && waitForUserPayingResult.voucherInfos != null)
            {
                ticketPayment.ticketCashCouponPayItems =
                    waitForUserPayingResult.voucherInfos.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }
            else
            {
                ticketPayment.ticketCashCouponPayItems =
                    unifiedPaymentPosScanClientResult?.voucherInfos?.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }
            

            return ticketPayment;
        }

        /// <summary>
        /// Looks in order at the wait response, then the pay response, then the number loaded for a
        /// refund. It returns null when all three are empty.
        /// </summary>
        private String GetLocalOrderNo()
        {
            //调用C#支付，兼容处理
            if (this.waitForUserPayingResult != null && !string.IsNullOrEmpty(this.waitForUserPayingResult.localOrderNo))
            {
                return this.waitForUserPayingResult.localOrderNo;
            }
            //调用java支付
            if (this.unifiedPaymentPosScanClientResult != null && !String.IsNullOrEmpty(this.unifiedPaymentPosScanClientResult.localOrderNo))
            {
                return this.unifiedPaymentPosScanClientResult.localOrderNo;
            }
            //退款是为操作退款的上一笔支付记录的流水号
            return this.localOrderNoOfRefund;
        }

        public override Int32 GetPaymentCode()
        {
            // The code returned by the server replaces the configured one only when paymentType is
            // empty and paymentCode has a value. The result is used by cancel, card query and the
            // card checks in SetUsePayCards.
            if (this.unifiedPaymentPosScanClientResult != null)
            {
                if (string.IsNullOrEmpty(this.unifiedPaymentPosScanClientResult.paymentType))
                {
                    if (this.unifiedPaymentPosScanClientResult.paymentCode != null)
                    {
                        return this.unifiedPaymentPosScanClientResult.paymentCode.Value;
                    }
                }
            }
            return base.GetPaymentCode();
        }

        public override String PaymentStringId
        {
            get
            {
                if (unifiedPaymentPosScanClientResult != null)
                {
                    if (string.IsNullOrEmpty(unifiedPaymentPosScanClientResult.paymentType))
                    {
                        if (unifiedPaymentPosScanClientResult.paymentCode != null)
                        {
                            return base.PaymentStringId;
                        }
                    }
                }
                return base.PaymentStringId;
            }
            set
            {
                base.PaymentStringId = value;
            }
        }

        /// <summary>
        /// 取消支付,用于支持取消操作的支付方式终止支付过程
        /// </summary>
        /// <returns>
        /// true:取消成功，所有动作已经终止。false:取消通知已发出，但取消不一定成功，支付实现方需要进一步检查支付结果。
        /// </returns>
        public Boolean Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // True means the payment is canceled or has been closed for offline checking. False
            // means it was found paid, or its state is still unsure.
            Boolean result;
            lock (this.cancelSyncObject)
            {
                this.HasManualCancellation = true;
                // No pay request was sent, so nothing has to be canceled on the server.
                if (!this.HasPayAction)
                {
                    this.PayStatus = PayStatus.Canceled;
                    return true;
                }

                Int32 errorCode;
                String message;

                Int32 timeout = this.GetPayTimeout();
                String paymentIdTxt = this.GetPaymentIdText();
                // UnifiedPaymentCancel stores the server's answer in unifiedPaymentCancelResult,
                // which is checked next.
                result = this.UnifiedPaymentCancel(timeout, out errorCode, out message);
                if (unifiedPaymentCancelResult != null)
                {
                    // A cancel answer saying paid, or payStatus 3, overrides any cancel success:
                    // the status becomes Paid and the method returns false.
                    if (unifiedPaymentCancelResult.paid || unifiedPaymentCancelResult.payStatus==3)
                    {
                        message = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！", "PeltaLin.PaymentModule");
                        this.PayStatus = PayStatus.Paid;
                        result = false;
                    }
                }
                if (!result)
                {
                    if (this.PayStatus == PayStatus.Paid)
                    {
                        result = false;
                    }
                    //服务器无法连接,提示人工确认支付结果
                    else if (errorCode == CannelPayErrorCode.NoResponse)
                    {
                        // The server could not be reached. The status becomes Error, and true is
                        // returned with a message asking the cashier to confirm the outcome with
                        // the customer.
                        this.PayStatus = PayStatus.Error;
                        message = String.Format(LocalizeExtensions.Localize("{0}交易关闭,请和顾客线下确认支付结果!\n\r{1}", "PeltaLin.PaymentModule"), this.PaymentName, message);
                        result = true;
                    }
                    //没有取消成功
                    else if (errorCode == CannelPayErrorCode.NotSuccess)
                    {
                        // The server refused the cancel, so the payment is polled to learn whether
                        // it finished.
                        this.PayStatus = PayStatus.Paying;
                        var retryTimes = 0;
                        String payResultString = "";

                        // Polls up to five times. Two timeouts in a row stop the loop, and any
                        // non-timeout answer resets the count. For example, Timeout, Paying,
                        // Timeout, Timeout stops on the fourth query. A Paid result returns false;
                        // an Error result turns into Canceled and returns true.
                        for (Int32 i = 0; i < 5; i++)
                        {
                            this.QueryPayResult(out payResultString);
                            if (PayStatus == PayStatus.Timeout)
                            {
                                retryTimes++;
                                if (retryTimes >= 2) break;
                                else continue;
                            }
                            else
                            {
                                retryTimes = 0;
                            }
                            if (this.PayStatus != PayStatus.Paying)
                            {
                                if (this.PayStatus == PayStatus.Paid)
                                {
                                    result = false;
                                    break;
                                }
                                else if (this.PayStatus == PayStatus.Error)
                                {
                                    this.PayStatus = PayStatus.Canceled;
                                    result = true;
                                    break;
                                }
                            }
                        }
                        // Adds the last query's text after any cancel message, separated by a
                        // blank line.
                        if (!string.IsNullOrEmpty(payResultString))
                        {
                            var paySummaryMessage = "";
                            if (!string.IsNullOrEmpty(message))
                            {
                                paySummaryMessage = message + "\n\n";
                            }

                            message = String.Format(LocalizeExtensions.Localize("{0}查询结果：{1}", "PeltaLin.PaymentModule"), paySummaryMessage, payResultString);
                        }
                    }
                    else
                    {
                        // An unrecognised error code leaves the payment marked Paying, so the
                        // bounded wait below still runs.
                        Logger.ErrorAsync(string.Format("未知的ErrorCode:{0}", errorCode));
                        this.PayStatus = PayStatus.Paying;
                        result = false;
                    }

                    // Progress is reported only on the failure path and only when there is text to
                    // show.
                    if (!string.IsNullOrWhiteSpace(message) && checkProgressCallback != null)
                    {
                        checkProgressCallback(new ProgressStep()
                        {
                            IsSuccess = result,
                            Message = message,
                            MessageSource = "CannelMessage",
                            Sender = this
                        });
                    }
                }
                else
                {
                    // The server accepted the cancel.
                    this.PayStatus = PayStatus.Canceled;
                }
            }

            // Still Paying after the locked section. A background query is started unless one is
            // marked as waiting, and then the thread blocks for at most 5000 ms.
            if (this.PayStatus == PayStatus.Paying)
            {
                if (!waiting)
                {
                    Task.Factory.StartNew(() =>
                    {
                        string msg;
                        this.QueryPayResult(out msg);
                    });
                }

                this.manualResetEvent = new ManualResetEvent(false);
                this.manualResetEvent.Reset();
                cancelWait = true;
                this.manualResetEvent.WaitOne(5000);
                this.manualResetEvent.Dispose();
                this.manualResetEvent = null;
                // If the query meanwhile ended in Error, that is treated as a successful cancel.
                if (this.PayStatus == PayStatus.Error)
                {
                    this.PayStatus = PayStatus.Canceled;
                    result = true;
                }
            }

            // Clearing this makes a later Cannel return true at once, and makes DoManualCompletion
            // refuse.
            this.HasPayAction = false;
            return result;
        }

        private bool UnifiedPaymentCancel(int timeout, out int errorCode, out string msg)
        {
            var model = new UnifiedPaymentCancelRequestModel();
            // The server's local order number is preferred. The payment id is sent only when that
            // number is empty.
            model.localOrderNo = unifiedPaymentPosScanClientResult?.localOrderNo;
            if (string.IsNullOrEmpty(model.localOrderNo))
            {
                model.paymentId = this.PaymentId;
            }
            model.paymethodCode = this.GetPaymentCode().ToString();
            model.businessType = CurrentContext.BusinessType;
            var services = ThirdPayServicesFactory.Create();
            var b= services.JavaUnifiedPaymentPayCardCancel(model, timeout, out errorCode, out var cancelResult,out msg);
            unifiedPaymentCancelResult = cancelResult;
            return b;
        }

        public Boolean HasManualCancellation { get; private set; }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            // Checked before taking the lock. Without a prior pay request, forced completion is
            // refused and the status becomes Error.
            if (!this.HasPayAction)
            {
                this.PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep()
                    {
                        IsSuccess = false,
                        Message = LocalizeExtensions.Localize("Key_支付尚未发起", "PeltaLin.PaymentModule", "支付尚未发起，无法强制完成！"),
                        MessageSource = "DoManualCompletionMessage",
                        Sender = this
                    });
                }
                return false;
            }
            lock (cancelSyncObject)
            {
                this.HasManualCompletion = true;
                // Transaction number fallback: the caller's value, then the local order number,
                // then an empty string, which picks the remark without a number.
                this.ManualTransactionNo = info?.TransactionNo ?? GetLocalOrderNo() ?? string.Empty;
                if (!String.IsNullOrEmpty(this.ManualTransactionNo))
                    base.CurrentContext.AppendPaymentRemarkToTicket(String.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成，交易号：{1}", "PeltaLin.PaymentModule"), this.PaymentName, this.ManualTransactionNo));
                else
                    base.CurrentContext.AppendPaymentRemarkToTicket(String.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成。", "PeltaLin.PaymentModule"), this.PaymentName));
                this.PayStatus = PayStatus.ManualCompleted;
                return true;
            }
        }
        public string ManualTransactionNo { get; private set; }
        public Boolean HasManualCompletion { get; private set; }
        public Boolean HasPayAction { get; private set; }

        public string WebOrderNo { get; private set; }

        /// <summary>
        /// 根据当前设置的支付参数和支付金额,执行一次支付动作。
        /// </summary>
        public override Boolean DoPay(Action<ProgressStep> checkProgressCallback)
        {
            String message;
            Boolean result = false;
            try
            {
                // Without a context the message is reported, PayStatus is left as it was, and
                // false is returned.
                if (base.CurrentContext == null)
                {
                    message = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    // Set before the request. The request path then moves the status to Paid,
                    // Timeout or Error.
                    this.PayStatus = PayStatus.Paying;
                    //判断是否修改连接超时时间
                    var timeout = this.GetPayTimeout();
                    result = DoJavaUnifiedPaymentPosScanClient(timeout, out message, checkProgressCallback);
                }
            }
            catch (Exception e)
            {
                message = String.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), this.PaymentName) + e.Message;
            }

            // A message equal to the literal manual-cancel text is not reported, so a user cancel
            // does not also show as a pay error.
            if (!String.IsNullOrEmpty(message) && message!= "请求已被手动取消！" && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = message,
                    MessageSource = "DoPayMessage",
                    Sender = this
                });
            }
            return result;
        }

        #region 子类扩展属性 

        /// <summary>
        /// 是否处于读卡循环
        /// </summary>
        public Boolean IsCardReaderLoopReading { get; set; }

        /// <summary>
        /// 启用读卡器读卡
        /// </summary>
        public Boolean EnableUseCardReader { get; set; }
        #endregion

        

        #region IPaymentCallable
        public bool SetUsePayCards(IEnumerable<IPayCard> payCards, out string msg)
        {
            msg = "";

            // A null list is treated as empty, and an empty selection is always accepted.
            if (payCards == null) payCards = new List<IPayCard>();
            if (!payCards.Any())
            {
                this.useCards = payCards;
                return true;
            }

            // Any card whose method code differs from GetPaymentCode throws ArgumentException, so
            // the filter below keeps every card that gets here.
            if (payCards.Any(o => o.PaymentMethodCode != this.GetPaymentCode()))
            {
                throw new ArgumentException();
            }

            payCards = payCards.Where(o => o.PaymentMethodCode == this.GetPaymentCode()).ToList();
            this.useCards = payCards;
            return true;
        }


        #endregion
        public override Boolean Caculate(PaymentCaculateContext context, out String msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;
            // Absolute values are used, so negative refund-side amounts are compared by size.
            decimal payableAmount = Math.Abs(context.PayableAmount);
            decimal paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);
            if (context.FullCheck)
            {
                // Full check: payable minus already paid must equal the card total. For example,
                // payable 100 and paid 40 need cards totalling 60; cards of 50 fail with a
                // message.
                decimal jieshuAmount = payableAmount - paidAmount;
                this.PayAmount = this.UsePayCards.ToList().Sum(o => o.UseAmount);
                this.BookAmount = PayAmount;
                if (jieshuAmount != PayAmount)
                {
                    msg = LocalizeExtensions.Localize("支付金额与卡项支付的金额不一致，请检查！", "PeltaLin.PaymentModule");
                    return false;
                }
                return true;
            }
            else
            {
                // Partial check: the requested amount must equal the card total. BookAmount
                // mirrors PayAmount in both branches.
                PayAmount = this.UsePayCards.ToList().Sum(o => o.UseAmount);
                BookAmount = PayAmount;
                if (requestPayAmount != PayAmount)
                {
                    msg = LocalizeExtensions.Localize("请求支付的金额与卡项支付的金额不一致，请检查！", "PeltaLin.PaymentModule");
                    return false;
                }
            }
            return true;
        }
        public override Boolean AllowAutoCalculate
        {
            // Amounts come only from the selected cards, so automatic calculation is turned off.
            get { return false; }
        }

        /// <summary>
        /// 获取实际支付金额
        /// </summary>
        /// <param name="context">付款相关上下文，可以通过Caculate设置的内容中获取有关必要付款信息。</param>
        /// <returns></returns>
        public override Decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            // Returns the sum of card amounts, or 0 when no cards are set.
            if (this.UsePayCards != null && this.UsePayCards.Any())
            {
                return this.UsePayCards.ToList().Sum(o => o.UseAmount);
            }
            return 0;
        }
        #region IPayResultQueryable


        public System.Nullable<Boolean> QueryPayResult(out string msg)
        {
            msg = "";
            // Queries once with the configured timeout. It returns true when Paid, null on
            // Timeout, and false otherwise; a payment still Paying also gets message code 2.
            var localOrderNo = GetLocalOrderNo();
            this.PayStatus = PayStatus.Paying;
            var error = this.DoJavaUnifiedPaymentWaitForUserPaying(localOrderNo, GetPayTimeout(), out msg);
            if (this.PayStatus == PayStatus.Paid)
                return true;
            if (this.PayStatus == PayStatus.Timeout)
            {
                return null;
            }
            if (this.PayStatus == PayStatus.Paying)
            {
                msg = PayStatusHelper.GetMessageBy(2);
            }
            return false;
        }



        #endregion

        #region 退款相关

        protected virtual bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
        {
            // Without cards no request is sent and HasPayAction stays false, so Cannel treats the
            // payment as never started.
            if (this.UsePayCards == null || !this.UsePayCards.Any())
            {
                msg = LocalizeExtensions.Localize("请输入消费卡!", "PeltaLin.PaymentModule");
                return false;
            }
            // Set before the request so that Cannel and DoManualCompletion know a payment may
            // exist on the server.
            this.HasPayAction = true;
            // A new id for each attempt. UnifiedPaymentCancel and the wait request use it when no
            // local order number exists.
            this.PaymentId = UIdGenerator.CreateNew();
            //调用支付接口
            var model = new UnifiedPaymentPosScanClientRequestModel();
            model.businessType = CurrentContext.BusinessType;
            model.extraData = this.CurrentContext.ExtraData;
            model.paymentId = GetPaymentIdText();
            model.customerUid = base.CurrentContext.Customer?.UId;
            model.paymethod = PaymentStringId;
            model.cashierNumber = Cashier.Current.JobNumber;
            var services = ThirdPayServicesFactory.Create();
            //各支付渠道信息
            model.payChannelInfos = this.UsePayCards.Select(o => new UnifiedPaymentPayChannel()
            {
                paymethodCode = GetPaymentCode(),
                code = o.CardNO,
                inputCode = o.InputCode,
                payAmount = o.UseAmount
            }).ToList();

            //订单信息
            model.billInfo = new UnifiedPaymentOrderInfo()
            {
                ticketUid = base.CurrentContext.OrderUId,
                orderUid = base.CurrentContext.OrderUId,
                orderType = base.CurrentContext.OrderType,
                customerUid = base.CurrentContext.Customer?.UId,
            };
            model.products = base.CurrentContext.ProductsForPaymentPlatform;
            model.promotionComboGroupInfos = base.CurrentContext.PackageForPaymentPlatform;
            // The total is the PayAmount that Caculate checked against the card sum.
            model.totalAmount = PayAmount;
            UnifiedPaymentPosScanClientResponseModel result = null;
            // The response may be null. The cases below then fall through to Error.
            services.JavaUnifiedPaymentPayCardPay(model, timeout, out result, out msg, ref cannelDelegate);
            if (result != null)
            {
                //输入密码或短信码成功，否则中断付款
                if (!PayConfirmPasswordOrVerifyCode(result, checkProgressCallback, out result, out msg))
                {
                    if (msg == PredefinedErrors.TimeOut)
                    {
                        this.PayStatus = PayStatus.Timeout;
                        return false;
                    }
                }
            }
            // Stored for GetPaymentCode, GetLocalOrderNo, BuildTicketPayment, discounts and
            // cancel.
            unifiedPaymentPosScanClientResult = result;

            // payStatus 2 is treated as still paying and 3 as paid, the same mapping used in
            // DoJavaUnifiedPaymentWaitForUserPaying.
            if (result?.payStatus == 2)
            {
                //不是最终支付错误前，一直轮询支付结果
                while (this.PayStatus == PayStatus.Paying)
                {
                    // Each wait lasts up to 1000 ms and returns true only when paid. A timeout or
                    // error changes PayStatus, which ends the loop and falls through to Error
                    // below.
                    if (this.DoJavaUnifiedPaymentWaitForUserPaying(result.localOrderNo, 1000, out msg))
                    {
                        this.PaymentDiscountAmount = (waitForUserPayingResult?.receiptAmount ?? 0)-(waitForUserPayingResult?.thirdPartReceiptAmount ?? 0);
                        return this.PayStatus == PayStatus.Paid;
                    }
                    // Sleep(0) yields the thread between polls without a fixed delay.
                    System.Threading.Thread.Sleep(0);
                }
            }
            else if (result?.payStatus == 3)
            {
                // Paid at once: the discount is the receipt amount minus the third-party receipt
                // amount, for example 50 minus 45 gives 5.
                this.PaymentDiscountAmount = (result?.receiptAmount ?? 0)-(result?.thirdPartReceiptAmount ?? 0);
                this.PayStatus = PayStatus.Paid;
                return true;
            }
            // Reached when there is no response, an unknown status, or polling that ended without
            // Paid.
            this.PayStatus = PayStatus.Error;
            return false;
        }
        /// <summary>
        /// 如果需要输入消费验证码/消费密码，请求用户输入
        /// </summary>
        /// <param name="posScanClientResult"></param>
        /// <param name="checkProgressCallback"></param>
        /// <param name="newPosScanClientResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected bool PayConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientResponseModel posScanClientResult, Action<ProgressStep> checkProgressCallback, out UnifiedPaymentPosScanClientResponseModel newPosScanClientResult, out string msg)
        {
            newPosScanClientResult = posScanClientResult;
            msg = String.Empty;
            // No confirmation needed: success, with the response unchanged.
            if (posScanClientResult == null || !posScanClientResult.needConfirm)
            {
                return true;
            }
            // Without a callback the user cannot be prompted, so the step fails. confirmType 1
            // picks the SMS-code message, any other value the password message.
            if (checkProgressCallback == null)
            {
                if (posScanClientResult.confirmType == 1)
                {
                    msg = LocalizeExtensions.Localize("短信验证码验证请求失败！", "PeltaLin.PaymentModule");
                }
                else
                {
                    msg = LocalizeExtensions.Localize("密码验证请求失败！", "PeltaLin.PaymentModule");
                }
                return false;
            }
            // Repeats until the server accepts a code or the user enters nothing.
            while (true)
            {
                //设置密码和验证码验证
                var progressStepCheckPassword = new ProgressStep();
                progressStepCheckPassword.MessageSource = "DoPayRequestPasswordOrVerifyCode";
                progressStepCheckPassword.Sender = this;
                // confirmType travels in CallBackState so the callback knows which prompt to show.
                // The callback puts the user's input into Result.
                progressStepCheckPassword.CallBackState = posScanClientResult.confirmType;
                checkProgressCallback(progressStepCheckPassword);
                var payCode = progressStepCheckPassword.Result?.ToString();
                if (!string.IsNullOrEmpty(payCode))
                {
                    //验证密码,如果失败,重复验证
                    var javaPayServices = ThirdPayServicesFactory.Create();
                    var checkPasswordModel = new UnifiedPaymentPosScanClientConfirmRequestModel();
                    checkPasswordModel.localOrderNo = posScanClientResult.localOrderNo;
                    checkPasswordModel.confirmType = posScanClientResult.confirmType;
                    checkPasswordModel.confirmContent = payCode;
                    // On success, the server's new response replaces the original one through the
                    // out parameter.
                    if (javaPayServices.JavaUnifiedPaymentPayCardConfirmPasswordOrVerifyCode(checkPasswordModel, out msg, out newPosScanClientResult))
                    {
                        return true;
                    }
                    if (string.IsNullOrEmpty(msg))
                    {
                        if (posScanClientResult.confirmType == 1)
                        {
                            msg = LocalizeExtensions.Localize("短信验证码验证失败！", "PeltaLin.PaymentModule");
                        }
                        else
                        {
                            msg = LocalizeExtensions.Localize("密码验证失败！", "PeltaLin.PaymentModule");
                        }
                    }
                    //密码验证失败提示
                    var progressCheckPasswordState = new ProgressStep();
                    progressCheckPasswordState.Message = msg;
                    checkProgressCallback(progressCheckPasswordState);
                }
                else //未输入密码，根据confirmType判断为密码验证请求还是短信验证请求
                {
                    // Empty input ends the confirmation with a message matching the confirm type.
                    if (posScanClientResult.confirmType == 1)
                    {
                        msg = LocalizeExtensions.Localize("未输入短信验证码！", "PeltaLin.PaymentModule");
                    }
                    else
                    {
                        msg = LocalizeExtensions.Localize("未输入密码！", "PeltaLin.PaymentModule");
                    }
                    //退出循环
                    break;
                }
            }
            //未输入密码
            newPosScanClientResult = null;
            // The out response was just set to null, so the caller stores no pay response and ends
            // in Error.
            return false;
        }


        protected bool DoJavaUnifiedPaymentWaitForUserPaying(string localOrderNo, int timeout, out string msg)
        {

            var model = new UnifiedPaymentWaitForUserPayingRequestModel();
            model.localOrderNo = localOrderNo;
            model.paymethodCode = base.paymentCode;
            // The payment id is sent only when the local order number is empty.
            model.paymentId = string.IsNullOrEmpty(model.localOrderNo) ? GetPaymentIdText() : null;
            model.businessType = CurrentContext.BusinessType;
            var services = ThirdPayServicesFactory.Create();
            services.JavaUnifiedPaymentWaitForUserPaying(model, timeout, out var payResult, out msg, ref cannelDelegate);
            // Overwrites the stored wait result even when it is null, which changes what
            // BuildTicketPayment and GetLocalOrderNo return.
            waitForUserPayingResult = payResult;


            // A timeout is reported by matching the message text, not by the response.
            if (msg == PredefinedErrors.TimeOut)
            {
                this.PayStatus = PayStatus.Timeout;
                return false;
            }

            if (waitForUserPayingResult != null)
            {
                // Status 3 means Paid and sets the discount from the receipt amounts. Status 2
                // keeps the payment Paying.
                if (waitForUserPayingResult.payStatus == 3)
                {
                    this.PayStatus = PayStatus.Paid;
                   this.PaymentDiscountAmount = (waitForUserPayingResult?.receiptAmount ?? 0)- (waitForUserPayingResult?.thirdPartReceiptAmount ?? 0);
                    return true;
                }
                else if (waitForUserPayingResult.payStatus == 2)
                {
                    this.PayStatus = PayStatus.Paying;
                    return false;
                }
                else
                {
                    // Any other status is an error. The server message is used, or one derived
                    // from the status code when that message is blank.
                    msg = waitForUserPayingResult.message;
                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        msg = PayStatusHelper.GetMessageBy(waitForUserPayingResult.payStatus);
                    }
                    this.PayStatus = PayStatus.Error;
                    return false;
                }
            }

            // No response at all also counts as an error.
            this.PayStatus = PayStatus.Error;
            return false;
        }

        /// <summary>
        /// 根据当前设置的参数,执行一次退货动作。
        /// </summary>
        /// <param name="checkProgressCallback">检查退款进度的回调方法。</param>
        /// <returns></returns>
        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string message;
            bool result = false;
            try
            {
                if (base.CurrentContext == null)
                {
                    message = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    // Exceptions from the refund are caught and turned into a reported message, so
                    // this wrapper never throws.
                    result = this.DoRefund(out message);
                }
            }
            catch (Exception e)
            {
                message = String.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), this.PaymentName) + e.Message;
            }

            if (!String.IsNullOrEmpty(message) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = message,
                    MessageSource = "DoRefundMessage",
                    Sender = this
                });
            }
            return result;
        }
        public virtual bool DoRefund(out String msg)
        {
            var timeout = GetPayTimeout();
            var javaPayServices = ThirdPayServicesFactory.Create();
            // The refund names the payment by PaymentId and WebOrderNo and asks for the full
            // PayAmount, which LoadOrderPaymentInfo fills in from the stored payment.
            var model = new UnifiedPaymentRefundRequestModel()
            {
                paymentId = PaymentId,
                webOrderNo = WebOrderNo,
                totalAmount = this.PayAmount
            };
            var result = javaPayServices.JavaUnifiedPaymentPayCardRefund(model, timeout, out msg);
            // Success sets Refunded; failure sets Error. The result is returned either way.
            if (result)
            {
                this.PayStatus = PayStatus.Refunded;
                return result;
            }
            this.PayStatus = PayStatus.Error;
            return result;
        }

        #endregion

        public String GetPaymentIdText()
        {
            // Zero or negative ids give an empty string. Callers such as the wait request test for
            // emptiness.
            if (PaymentId <= 0)
                return string.Empty;
            return PaymentId.ToString();
        }

        protected Int32 GetPayTimeout()
        {
            // Default is 4000 ms. A configured value counts as seconds only when it parses and is
            // above 3: "10" gives 10000 ms, while "3" or text that is not a number keeps 4000.
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            var timeout = 4000;
            var timeoutObj = userConfigRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            Int32 timeoutVal;
            if (!String.IsNullOrEmpty(timeoutObj) && Int32.TryParse(timeoutObj, out timeoutVal) && timeoutVal > 3)
                timeout = timeoutVal * 1000;
            return timeout;
        }

        public override void ResetPayStatus()
        {
            // Clears the pay response and HasPayAction, so Cannel again treats the payment as
            // never sent. The wait result and PaymentId are not cleared here.
            this.PayStatus = PayStatus.Normal;
            this.unifiedPaymentPosScanClientResult = null;
            this.HasPayAction = false;
            this.cancelWait = false;
        }


        #region IPayment

        public override Boolean LoadOrderPaymentInfo(OrderPayment orderPayment)
        {
            // Rejects a missing payment or one made with a different method code.
            if (orderPayment == null)
                return false;
            if (orderPayment.PaymentCode != base.paymentCode)
                return false;

            // The refund limit is stored as a negative amount: a stored payment of 50 gives -50.
            this.MaxRefundAmount = -System.Math.Abs(orderPayment.PayAmount);
            this.PayAmount = orderPayment.PayAmount;
            this.PaymentId = orderPayment.PaymentId;
            // Kept so GetLocalOrderNo can supply the original order number when no new response
            // exists.
            this.localOrderNoOfRefund = orderPayment.LocalOrderNo;
            return true;
        }

        #endregion




        public bool QueryCard(string code, out IEnumerable<IPayCard> payCards, out string msg)
        {
            Delegate cannelDelegate = null;
            payCards = null;
            msg = "";
            // An empty code gives false with an empty message.
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            var model = new UnifiedPaymentPayCardQueryRequestModel();
            model.paymethodCode = GetPaymentCode();
            model.cardNo = code;
            List<PayCardDTO> payCardList;
            try
            {
                // Uses a fixed 6000 ms timeout and a local delegate, separate from the one shared
                // by pay and wait requests.
                var result = ThirdPayServicesFactory.Create().JavaUnifiedPaymentPayCardQueryList(model, 6000, out payCardList, out msg, ref cannelDelegate);
                if (result && payCardList != null && payCardList.Any())
                {
                    //过滤只剩正常状态的卡项
                    var validList = payCardList.Where(c => string.IsNullOrEmpty(c.status) || c.status == "0").ToList();
                    //如果没有正常卡项，则保留全部的卡项;
                    var useList = validList.Any() ? validList : payCardList;
                    // Cards with an empty status or status "0" are kept; if none qualify, all
                    // returned cards are used. For example, statuses "0","1" keep one card, and
                    // "1","2" keep both. Each card keeps the queried code as its input code.
                    payCards = useList.Select(c => new PayCard(code, c.cardNo, c.paymethodCode, c.amount, c.status)).ToList();
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                // An exception is turned into the message and the method returns false.
                msg = e.Message;
            }

            return false;
        }
    }
}
