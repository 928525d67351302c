/*
 * Combines several card-based third-party sub-payments (the ThirdPayMultipleCardPayment entries in
 * Payments) into one payment. QueryCard looks up a card code through the third-party service.
 * SetUsePayCards then picks the sub-payments whose method codes match the chosen cards, stores
 * them as SuccessPayments and gathers the cards they accepted. Caculate checks that the card
 * amounts match the amount due, and DoPay charges the sub-payments one at a time, refunding the
 * attempted ones if any fails. Cannel, DoRefund and DoManualCompletion fan out to the same
 * sub-payments and derive this package's PayStatus from theirs, sharing the _canceling flag that
 * ResetPayStatus clears before reuse.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Models;
using PeltaLin.Persistence;
#endregion

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 第三方卡券聚合支付方式
    /// </summary>
    public class AggregateThirdPayMultipleCardPackage : BasePaymentPackage, IPayResultQueryable, ICardPayable, IPaymentCallable
    {
        /// <summary>
        /// Set by Cannel or DoRefund and kept until ResetPayStatus; DoPay checks it under
        /// _cancelSyncObject before starting each card, so a cancel stops any further cards from
        /// being charged.
        /// </summary>
        private bool _canceling;
        /// <summary>
        /// Held by Cannel, both refund paths, DoManualCompletion and each per-card step of DoPay,
        /// so a cancel waits for the card currently being charged and then runs before the next
        /// one.
        /// </summary>
        private object _cancelSyncObject = new object();
        /// <summary>
        /// Only DoPay takes this lock, so two pay runs cannot overlap, while cancel and refund,
        /// which do not take it, can still slip in between cards.
        /// </summary>
        private object _paySyncObject = new object();

        /// <summary>
        /// The base gets a fixed id and the FaceNo package type, while the caller's method code
        /// goes into paymentCode; card reading starts enabled.
        /// </summary>
        public AggregateThirdPayMultipleCardPackage(string paymentName, int paymentMethodCode) : base(-1655, paymentName, PaymentPackageType.FaceNo)
        {
            this.paymentCode = paymentMethodCode;
            EnableUseCardReader = true;
        }

        /// <summary>
        /// 是否能直接发起支付
        /// </summary>
        public bool HasPayAction
        {
            get
            {
                // A null SuccessPayments gives false; otherwise true as soon as one callable
                // sub-payment reports it can pay directly.
                return SuccessPayments?.OfType<IPaymentCallable>()?.Any(o => o.HasPayAction) == true;
            }
        }

        public bool IsCardReaderLoopReading { get; set; }

        /// <summary>
        /// 是否启用刷卡
        /// </summary>
        public bool EnableUseCardReader { get; set; }

        /// <summary>
        /// 使用的卡项集合
        /// </summary>
        public IEnumerable<IPayCard> UsePayCards { get; protected set; }

        /// <summary>
        /// Sets _canceling first so any running DoPay stops before its next card. Sub-payments
        /// already Paid or in Error are refunded; the others are cancelled and then refunded if
        /// that did not leave them Canceled.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            lock (this._cancelSyncObject)
            {
                this._canceling = true;
                var cancelMessage = "";
                var right = true;
                var logPayStatus = "";
                // A null SuccessPayments becomes an empty list, and All over an empty list is
                // true, so with no sub-payments the package ends as Canceled and returns true.
                var callables = this.SuccessPayments?.OfType<IPaymentCallable>()?.ToList() ?? new List<IPaymentCallable>();
                foreach (var callable in callables)
                {
                    logPayStatus = callable.PayStatus.ToString();
                    if (callable.PayStatus == PayStatus.Paid || callable.PayStatus == PayStatus.Error)
                    {
                        //退款
                        bool refundSuccess = callable.DoRefund(out cancelMessage);
                        // A progress step is reported only when the refund produced a non-blank
                        // message and a callback was given.
                        if (!string.IsNullOrWhiteSpace(cancelMessage) && checkProgressCallback != null)
                        {
                            checkProgressCallback(new ProgressStep
                            {
                                IsSuccess = refundSuccess,
                                Message = cancelMessage,
                                MessageSource = "CannelMessage"
                            }.With(o => o.Sender = callable));
                        }
                    }
                    else
                    {
                        callable.Cannel(checkProgressCallback);
                        if (callable.PayStatus != PayStatus.Canceled)
                        {
                            bool refundSuccess = callable.DoRefund(out cancelMessage);
                            if (!string.IsNullOrWhiteSpace(cancelMessage) && checkProgressCallback != null)
                            {
                                checkProgressCallback(new ProgressStep
                                {
                                    IsSuccess = refundSuccess,
                                    Message = cancelMessage,
                                    MessageSource = "CannelMessage"
                                }.With(o => o.Sender = callable));
                            }
                        }
                    }
                }

                // The package becomes Canceled only if every sub-payment ended Canceled or
                // Refunded; for example, one card refunded and another still Paid gives Error and
                // false.
                right = callables.All(o =>
                         o.PayStatus == PayStatus.Canceled ||
                         o.PayStatus == PayStatus.Refunded);
                if (right)
                {
                    this.PayStatus = PayStatus.Canceled;
                    right = true;
                }
                else
                {
                    this.PayStatus = PayStatus.Error;
                    right = false;
                }

                return right;
            }
        }

        /// <summary>
        /// Forwards the same info and callback to each sub-payment and ignores their return values,
        /// judging only their final statuses; an empty list counts as ManualCompleted.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            lock (this._cancelSyncObject)
            {
                var right = true;

                var callables = this.SuccessPayments?.OfType<IPaymentCallable>()?.ToList() ?? new List<IPaymentCallable>();
                foreach (var callable in callables)
                {
                    callable.DoManualCompletion(info, checkProgressCallback);
                }

                if (callables.All(o => o.PayStatus == PayStatus.ManualCompleted))
                {
                    this.PayStatus = PayStatus.ManualCompleted;
                    right = true;
                }
                else
                {
                    this.PayStatus = PayStatus.Error;
                    right = false;
                }
                return right;
            }
        }

        public bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            lock (this._paySyncObject)
            {
                var b = true;
                // The package is marked Paying before any card is charged and keeps that status
                // until the result is decided below.
                this.PayStatus = PayStatus.Paying;

                var hasDoPayList = new List<IPaymentCallable>();
                var callables = this.SuccessPayments?.OfType<IPaymentCallable>()?.ToList() ?? new List<IPaymentCallable>();
                foreach (var callable in callables)
                {
                    // Taking the cancel lock per card, not around the loop, lets Cannel or
                    // DoRefund run between cards; once they have set _canceling, no further card
                    // is charged.
                    lock (this._cancelSyncObject)
                    {
                        if (this._canceling)
                        {
                            break;
                        }
                        // The card is recorded before charging, so a card that fails partway
                        // through is still refunded in the rollback below.
                        hasDoPayList.Add(callable);

                        callable.DoPay(checkProgressCallback);
                        // Stops at the first card that is not Paid, so later cards are never
                        // attempted.
                        if (callable.PayStatus != PayStatus.Paid)
                        {
                            this.PayStatus = PayStatus.Error;
                            break;
                        }

                    }
                }


                lock (this._cancelSyncObject)
                {
                    // Success needs every sub-payment Paid, not just the attempted ones. With
                    // three cards where the second fails, the first two are refunded, the third is
                    // never charged, and the result is Error and false. An empty list gives Paid
                    // and true.
                    if (callables.All(o => o.PayStatus == PayStatus.Paid))
                    {
                        this.PayStatus = PayStatus.Paid;
                        b = true;
                    }
                    else
                    {
                        string temp = string.Empty;
                        foreach (var callable in hasDoPayList)
                        {
                            // Rollback refund results and messages are discarded; the package is
                            // marked Error whatever they return.
                            callable.DoRefund(out temp);
                        }

                        this.PayStatus = PayStatus.Error;
                        b = false;
                    }

                    return b;
                }

            }
        }


        /// <summary>
        /// Sets _canceling like Cannel, so a DoPay running at the same time stops before its next
        /// card. msg is overwritten by each sub-payment's refund, so the caller sees only the last
        /// one's message.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            lock (this._cancelSyncObject)
            {
                this._canceling = true;
                msg = string.Empty;
                var right = true;

                var callables = this.SuccessPayments?.OfType<IPaymentCallable>()?.ToList() ?? new List<IPaymentCallable>();
                foreach (var callable in callables)
                {
                    callable.DoRefund(out msg);

                }

                // Refunded only when every sub-payment reports Refunded; an empty list passes, and
                // any other mix gives Error.
                if (callables.All(o => o.PayStatus == PayStatus.Refunded))
                {
                    this.PayStatus = PayStatus.Refunded;
                    right = true;
                }
                else
                {
                    this.PayStatus = PayStatus.Error;
                    right = false;
                }

                return right;
            }
        }


        /// <summary>
        /// Reports one progress step for the whole package, with this package as sender, and only
        /// when the combined refund left a non-empty message.
        /// </summary>
        public bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            bool isSuccess = this.DoRefund(out var msg);
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep
                {
                    IsSuccess = isSuccess,
                    Message = msg,
                    MessageSource = "DoRefundMessage"
                }.With(o => o.Sender = this));
            }
            return isSuccess;
        }

        public bool QueryCard(string code, out IEnumerable<IPayCard> payCards, out string msg)
        {
            Delegate callback = null;
            payCards = null;
            msg = "";
            // An empty code returns false without calling the service and leaves msg empty.
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            List<PayCardDTO> cardDTOList = null;
            try
            {
                //查询卡
                if (ThirdPayServicesFactory.Create().JavaUnifiedPaymentPayCardQueryList(new UnifiedPaymentPayCardQueryRequestModel { paymethodCode = this.GetPaymentCode(), cardNo = code }, 6000, out cardDTOList, out msg, ref callback))
                {
                    if (cardDTOList != null && cardDTOList.Any())
                    {
                        // Cards whose status is empty or "0" are preferred; if none qualify, all
                        // returned cards are used. Statuses "0" and "1" keep only the first card,
                        // while "1" and "2" keep both.
                        var normalStateCardDTOList = cardDTOList.Where(c => string.IsNullOrEmpty(c.status) || c.status == "0").ToList();
                        var useCardDTOList = normalStateCardDTOList.Any() ? normalStateCardDTOList : cardDTOList;
                        // Each card keeps the scanned code alongside its own card number, method
                        // code, amount and status.
                        payCards = useCardDTOList.Select(c => (IPayCard)(new PayCard(code, c.cardNo, c.paymethodCode, c.amount, c.status))).ToList();
                        return true;
                    }
                }

                // Reached when the service call fails or returns no cards; payCards stays null and
                // msg holds whatever the service set.
                return false;
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown; the caller gets false with the exception text in
                // msg.
                msg = e.Message;
            }

            return false;
        }

        public bool? QueryPayResult(out string msg)
        {
            bool? re = null;
            msg = string.Empty;
            // Checks the sub-payments in order and returns at the first false or unknown result,
            // so later ones are not queried; true only when every one reports true.
            foreach (IPayment payment in this.SuccessPayments)
            {
                re = ((IPayResultQueryable)payment).QueryPayResult(out msg);
                if (re == false)
                {
                    return false;
                }
                if (re == null)
                {
                    return null;
                }
            }
            return true;
        }

        public bool SetUsePayCards(IEnumerable<IPayCard> payCards, out string msg)
        {
            msg = "";
            // A null list is treated the same as an empty one.
            if (payCards == null)
            {
                payCards = new List<IPayCard>();
            }

            if (payCards.Any() == false)
            {
                // Clearing sets an empty card list and clears cards on every
                // ThirdPayMultipleCardPayment in Payments, but leaves SuccessPayments as it was.
                this.UsePayCards = payCards;
                (this.Payments.OfType<ThirdPayMultipleCardPayment>()).ToList().ForEach(o => { var _temp = string.Empty; o.SetUsePayCards(null, out _temp); });
                return true;
            }
            var _payCards = new List<IPayCard>();
            var payCodes = payCards.Select(o => o.PaymentMethodCode).ToList();
            // Only sub-payments whose method code appears on at least one card are kept, and
            // SuccessPayments is replaced before any cards are assigned. If a sub-payment rejects
            // its cards, the method returns false with SuccessPayments already replaced but
            // UsePayCards unchanged.
            var sPayments = this.Payments.OfType<ThirdPayMultipleCardPayment>().Where(o => payCodes.Contains(o.GetPaymentCode())).ToList();
            this.SuccessPayments = sPayments;
            foreach (var payment in sPayments)
            {
                var useCardList = payCards.Where(o => o.PaymentMethodCode == payment.GetPaymentCode()).ToList();
                if (!payment.SetUsePayCards(useCardList, out msg))
                {
                    return false;
                }

                // Gathers the cards as each sub-payment stored them, not the input list, so the
                // totals in Caculate follow what the sub-payments accepted.
                _payCards.AddRange(payment.UsePayCards);
            }

            this.UsePayCards = _payCards;
            return true;
        }

        /// <summary>
        /// Must run before reusing the package after a cancel or refund; otherwise _canceling stays
        /// true and DoPay charges nothing.
        /// </summary>
        public void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Normal;
            this._canceling = false;

            this.SuccessPayments?.OfType<IPaymentCallable>()?.ToList()?.ForEach(o => o.ResetPayStatus());
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;
            // Amounts are compared by magnitude, so a negative context amount is checked the same
            // way as a positive one.
            decimal payableAmount = Math.Abs(context.PayableAmount);
            decimal paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);

            // In a full check, cards must already be chosen, and payable minus already paid must
            // equal the card total exactly; payable 100 with 30 already paid needs cards worth 70.
            if (context.FullCheck)
            {
                if (this.SuccessPayments == null || this.UsePayCards == null)
                {
                    msg = "未选择卡，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }

                var leftPayAmount = payableAmount - paidAmount;
                this.PayAmount = this.UsePayCards?.Sum(o => o.UseAmount) ?? 0;
                this.BookAmount = this.PayAmount;
                if (leftPayAmount != this.PayAmount)
                {
                    msg = "支付金额与卡项抵扣的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }

                // Each sub-payment gets the current context and its own card total as both book
                // and pay amount.
                foreach (var payment in this.SuccessPayments?.OfType<ThirdPayMultipleCardPayment>() ?? new List<ThirdPayMultipleCardPayment>())
                {
                    payment.CurrentContext = this.CurrentContext;
                    var calcResult = payment.UsePayCards?.Sum(o => o.UseAmount) ?? 0;
                    payment.BookAmount = payment.UsePayCards?.Sum(o => o.UseAmount) ?? 0;
                    payment.PayAmount = calcResult;
                }

                // Cross-checks that the package total equals the sum of the sub-payment totals. A
                // selected sub-payment that is not a ThirdPayMultipleCardPayment keeps its old
                // PayAmount here.
                if (PayAmount != (SuccessPayments?.Sum(o => o.PayAmount) ?? 0))
                {
                    msg = "支付金额与卡项抵扣的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                return true;
            }

            // Without a full check, the card total must equal the requested amount; a request of
            // 50 passes with cards of 20 and 30.
            this.PayAmount = this.UsePayCards?.Sum(o => o.UseAmount) ?? 0;
            this.BookAmount = this.PayAmount;
            if (requestPayAmount != this.PayAmount)
            {
                msg = "请求支付的金额与卡项抵扣的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                return false;
            }
            return true;
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            // The context is ignored; the actual amount is always the card total, and 0 when no
            // cards are set.
            return this.UsePayCards?.Sum(o => o.UseAmount) ?? 0;
        }

        #region Overrides of CaculatablePayment

        /// <summary>
        /// Auto calculation is off because the amount comes from the chosen cards, not from the
        /// amount still due.
        /// </summary>
        public override bool AllowAutoCalculate
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
