/*
 * Implements a charge-to-account payment that runs through the scan-code third-party flow of its
 * base class and uses the consumer uid as the scan code. SetCreditConsumer must run first, because
 * it stores the consumer details and derives the remaining limit that Caculate and GetMaxPayAmount
 * rely on. Caculate checks that limit before the base calculation and again after it. GetExtParams
 * supplies the consumer's mobile, the order remark, a password or phone code and a sub-subject for
 * the request. BuildTicketPayment adds the used amount and the consumer name to the ticket.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Security;

namespace PeltaLin.PaymentModule.Implementations
{
    [Serializable]
    public class CreditPayment : JavaThirdPayPosScanCode
    {
        /// <summary>
        /// 挂账支付方式代码
        /// </summary>
        public const int CreditPaymentCode = -700;

        public CreditPayment(int payCode, string paymentName, string paymentStringId)
            :base(payCode, paymentName, paymentStringId) 
        { }

        public CreditPayment()
            :base()
        { }

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return false;
        }

        /// <summary>
        /// Holds the remaining credit, never negative. It is written only by SetCreditConsumer and
        /// stays zero until that method runs.
        /// </summary>
        private decimal _chargeLimit;

        internal decimal? CreditAmount { get; private set; }

        public decimal UsedAmount { get; set; }

        internal long CreditConsumerUid { get; set; }

        public string CreditConsumerName { get; set; }

        internal string CreditConsumerPassword { get; set; }

        internal string CreditConsumerPhoneCode { get; set; }

        internal long? SubSubjectUid { get; set; }

        public bool SetCreditConsumer(long consumerUid, string consumerName, string password, string phoneCode, decimal creditAmount, decimal usedAmount, long? subSubjectUid, out string msg)
        {
            msg = string.Empty;
            this.CreditConsumerUid = consumerUid;
            this.CreditAmount = creditAmount;
            this.UsedAmount = usedAmount;
            this.CreditConsumerPassword = password;
            this.CreditConsumerName = consumerName;
            this.CreditConsumerPhoneCode = phoneCode;
            this.SubSubjectUid = subSubjectUid;

            // The limit is credit minus used amount, floored at zero. Credit 500 with 420 used
            // gives 80, 600 used gives 0, and a null credit counts as 0.
            this._chargeLimit = (CreditAmount ?? 0) - UsedAmount >= 0 ? (CreditAmount ?? 0) - UsedAmount : 0;

            string creditConsumerUidString = consumerUid.ToString();

            // This short-circuits. When the scan code already equals the uid, SetScanCode is
            // skipped and msg stays empty; otherwise SetScanCode's result and message are
            // returned.
            return (ScanCode == creditConsumerUidString) || SetScanCode(creditConsumerUidString, out msg);
        }

        protected override object GetExtParams()
        {
            var consumerMobile = CurrentContext?.Customer?.Tel;
            var orderContent = ((IRemarkWriteable)CurrentContext)?.GetRemarkWithAdditionalRemark();
            // A phone code takes precedence and is sent as it is. Without one, the password is
            // sent as an MD5 hex digest, or null when no password is set.
            var consumerPassword = string.IsNullOrEmpty(CreditConsumerPhoneCode) ?
                (string.IsNullOrEmpty(this.CreditConsumerPassword) ? null : PeltaLin.Infrastructure.Security.MD5Crypto.EncryptOutputHex(this.CreditConsumerPassword, null, true)) :
                CreditConsumerPhoneCode;
            // A sub-subject uid that is null, zero or negative is sent as null.
            var balanceuid = this.SubSubjectUid > 0 ? this.SubSubjectUid : null;
            return new { consumerMobile, orderContent, consumerPassword, balanceuid };
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            CurrentContext = context;
            // These checks run before the base calculation, so a consumer with no credit or an
            // exhausted limit fails without PayAmount being touched.
            if (CreditAmount == null || CreditAmount <= 0 || this._chargeLimit <= 0)
            {
                msg = LocalizeExtensions.Localize("Key_当前消费者没有挂账额度", "PeltaLin.PaymentModule", "当前消费者没有挂账额度！");
                return false;
            }

            // The raw requested amount is compared with the remaining limit, so a request of 100
            // against a limit of 80 fails here.
            if (context.RequestPayAmount > this._chargeLimit)
            {
                msg = LocalizeExtensions.Localize("Key_当前消费者挂账额度不足", "PeltaLin.PaymentModule", "当前消费者挂账额度不足！");
                return false;
            }

            if (!base.Caculate(context, out msg))
            {
                return false;
            }

            // A full check re-validates the PayAmount produced by the base calculation against the
            // limit. A partial calculation copies PayAmount into BookAmount instead.
            if (context.FullCheck)
            {
                if (this.PayAmount > this._chargeLimit)
                {
                    msg = LocalizeExtensions.Localize("Key_当前消费者挂账额度不足", "PeltaLin.PaymentModule", "当前消费者挂账额度不足！");
                    return false;
                }
                return true;
            }
            else
            {
                BookAmount = PayAmount;
                return true;
            }
        }

        protected override TicketPayment BuildTicketPayment()
        {
            var payment = base.BuildTicketPayment();
            // The ticket content is replaced by a new object that carries only the credit details.
            payment.PaymentContent = new TicketPaymentContent();
            payment.PaymentContent.CreditPaymentContent = new CreditPaymentContent()
            {
                UsedAmount = this.UsedAmount,
                CreditConsumerName = this.CreditConsumerName
            };
            return payment;
        }

        public override decimal? GetMaxPayAmount(PaymentCaculateContext context)
        {
            return this._chargeLimit;
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return this.PayAmount;
        }
    }
}
