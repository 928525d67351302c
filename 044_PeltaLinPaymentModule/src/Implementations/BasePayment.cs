/*
 * A base payment method that holds a pay amount and adjusts it by an optional percentage discount
 * or surcharge. It also checks requested amounts for payments and refunds. Setting PayAmount
 * always recomputes PayAmountWithAdditionalAmountOrDiscount through
 * CaculateAdditionalAmountOrDiscount, so the rate, Entrance and the enabling override decide the
 * adjusted value at the moment the amount is set. Caculate and CaculateForRefund store their
 * context, check the requested amount, and set PayAmount and BookAmount. GetPaymentDiscounts later
 * turns the gap between the pay amount and the adjusted amount into a discount record covering the
 * context's products. Equality and hashing both rest on the payment code.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using cn.dalrerio.peltalin.checkout.util;

namespace PeltaLin.PaymentModule.Implementations
{
    public class BasePayment : IPayment,IEqualityComparer<IPayment>,IEquatable<IPayment>, IOrderPayment, IPaymentCalculable, INotifyPaymentProcessStateChanged
    {
        /// <summary>
        /// Defaults to 100, and only subclasses can change it.
        /// </summary>
        public int CaculatePriority { get; protected set; } = 100;

        public BasePayment()
        {

        }

        /// <summary>
        /// Each payment built with a code gets a fresh TicketPaymentId, while the parameterless
        /// constructor leaves both the code and the id at zero.
        /// </summary>
        public BasePayment(int code)
        {
            this.paymentCode = code;
            this.TicketPaymentId = UIdGenerator.CreateNew();
        }

        /// <summary>
        /// Prefers BasePayAmount over Amount and treats a missing discount as zero. Assigning
        /// PayAmount also recomputes the adjusted amount, so the rate and the entrance should
        /// already be set.
        /// </summary>
        public virtual void InitWithTicketPayment(TicketPayment ticketPayment)
        {
            this.TicketPaymentId = ticketPayment.UId;
            this.PayAmount = ticketPayment.BasePayAmount ?? ticketPayment.Amount;
            this.PaymentDiscountAmount = ticketPayment.PaymentDiscountAmount ?? 0m;
        }

        public virtual PayStatus PayStatus
        {
            get;
            protected set;
        }

        decimal _payAmount;
        /// <summary>
        /// Every assignment recomputes PayAmountWithAdditionalAmountOrDiscount, so that property
        /// reflects the rate in force when the amount was last set.
        /// </summary>
        public decimal PayAmount
        {
            get
            {
                return _payAmount;
            }
            set
            {
                _payAmount = value;
                this.CaculateAdditionalAmountOrDiscount(value);
            }
        }

        public decimal? BusiPayAmount { get; set; }

        public virtual decimal PayAmountWithAdditionalAmountOrDiscount { get; set; }

        public PaymentConfig PaymentConfig { get;set; }

        public virtual decimal PaymentDiscountAmount
        {
            get;set;
        }

        public PaymentEntrance Entrance { get;set; }

        decimal? _additionalRatePrice;
        /// <summary>
        /// A percentage where negative values are discounts and positive values are surcharges. It
        /// reads as null unless a subclass enables the adjustment and Entrance is POS or POSRefund,
        /// or, for catering and supermarket versions, also an order payment or order refund. The
        /// stored value is kept in every case.
        /// </summary>
        public decimal? AdditionalRatePrice
        {
            get {
                if (EnableCaculateAdditionalAmountOrDiscount() == false)
                {
                    return null;
                }
                var entrances = new List<PaymentEntrance> { PaymentEntrance.POS, PaymentEntrance.POSRefund };
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IndustryVersion == IndustryVersion.Supermarket)
                {
                    entrances.Add(PaymentEntrance.OrderRefund);
                    entrances.Add(PaymentEntrance.OrderPayment);
                }
                if (entrances.Contains(Entrance) == false)
                {
                    return null;
                }
                return _additionalRatePrice;
            }
            set
            {
                _additionalRatePrice = value;
            }
        }

        public long? AdditionalPromotionRuleUid
        {
            get;set;
        }

        public long? AdditionalPromotionRuleUserId
        {
            get; set;
        }

        public virtual string PaymentName
        {
            get; set;
        }

        public float ShowSortNumber
        {
            get;set;
        }

        public virtual bool Enable
        {
            get; set;
        }

        public PayMethodType PayMethodType
        {
            get;set;
        }

        public IPaymentCaculateContext CurrentContext
        {
            get;set;
        }

        public IPaymentRefundCaculateContext RefundContext
        {
            get;set;
        }

        public decimal BookAmount { get; set; }

        public long TicketPaymentId
        {
            get; set;
        }

        protected int paymentCode;
        public int PaymentCode
        {
            get {
                return paymentCode;
            }
        }
        
        public virtual int GetPaymentCode()
        {
            return this.paymentCode;
        }

        /// <summary>
        /// Adds the rate-driven difference to the fixed discount. For example, PayAmount 100, an
        /// adjusted amount of 95 and a PaymentDiscountAmount of 2 give 7, while a surcharge makes
        /// the difference negative.
        /// </summary>
        public virtual decimal GetPaymentTotalDiscountAmount()
        {
            var additionalRatePriceAmount = this.PayAmount - this.PayAmountWithAdditionalAmountOrDiscount;
            return this.PaymentDiscountAmount + additionalRatePriceAmount;
        }

        public virtual List<TicketPaymentDiscount> GetPaymentDiscounts()
        {
            return this.GetAdditionalRatePriceDiscounts();
        }

        /// <summary>
        /// Returns an empty list when no rate applies, when the context has no product list, or
        /// when the rounded adjustment is zero. Otherwise it returns one record covering every
        /// product, carrying PayAmount minus the adjusted amount.
        /// </summary>
        private List<TicketPaymentDiscount> GetAdditionalRatePriceDiscounts()
        {
            List<TicketPaymentDiscount> returnValue = new List<TicketPaymentDiscount>();

            if(this.AdditionalRatePrice == null)
            {
                return returnValue;
            }

            var products = this.CurrentContext?.ProductsForPaymentPlatform;

            if(products != null)
            {
                var additionalRatePriceAmount = this.PayAmount - this.PayAmountWithAdditionalAmountOrDiscount;
                if(additionalRatePriceAmount != decimal.Zero)
                {
                    List<PaymentDiscountProduct> tempProducts = new List<PaymentDiscountProduct>();
                    foreach (var item in products)
                    {
                        tempProducts.Add(new PaymentDiscountProduct()
                        {
                            barcode = item.barcode,
                            promotionComboGroupBatchUid = item.promotionComboGroupBatchUid,
                            promotionComboGroupUId = item.promotionComboGroupUId,
                            quantity = item.quantity
                        });
                    }
                    var repo = PeltaLin.Core.InstanceFactory.Current.GetInstance<IPromotionRuleRepository>();
                    string discountName;
                    // A negative rate is named as a discount and any other rate as a surcharge; a
                    // rule found by AdditionalPromotionRuleUid replaces either name.
                    if (this.AdditionalRatePrice < decimal.Zero)
                    {
                        discountName = string.Format("{0}折扣".Localize(), this.PaymentName, this.GetPaymentCode());
                    }
                    else {
                        discountName = string.Format("{0}附加费".Localize(), this.PaymentName, this.GetPaymentCode());
                    }

                    if (this.AdditionalPromotionRuleUid != null)
                    {
                        var rule = repo.GetPromotionRuleByUId(this.AdditionalPromotionRuleUid.Value);
                        if (rule != null)
                        {
                            discountName = rule.Name;
                        }
                    }
                    // isOpenIncome is true only when SurchargeDiscountType equals 1, and a null
                    // type counts as 0.
                    returnValue.Add(new TicketPaymentDiscount()
                    {
                        type = "goods",
                        discountAmount = additionalRatePriceAmount,
                        discountType = cn.dalrerio.peltalin.checkout.vo.DiscountType.POINT_EXCHANGE.ToString("G"),
                        discountCode = cn.dalrerio.peltalin.checkout.vo.DiscountType.POINT_EXCHANGE.ToString("D"),
                        discountGroupName = "支付折扣/附加费",
                        discountName = discountName,
                        discountRuleUid = this.AdditionalPromotionRuleUid,
                        promotionRuleUserId = this.AdditionalPromotionRuleUserId,
                        Products = tempProducts,
                        isOpenIncome = (this.SurchargeDiscountType ?? 0) == 1
                    });
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Off by default, which keeps AdditionalRatePrice null and the adjusted amount equal to
        /// PayAmount; subclasses override it to turn the rate on.
        /// </summary>
        public virtual bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return false;
        }

        public virtual void CaculateAdditionalAmountOrDiscount(decimal payAmount)
        {
            if (this.AdditionalRatePrice == null)
            {
                this.PayAmountWithAdditionalAmountOrDiscount = payAmount;
                return;
            }

            // For example, payAmount 100 with rate -5 gives 5, so the adjusted amount is 95, while
            // rate 3 gives -3 and an adjusted amount of 103. NumberUtil rounds the value before it
            // is subtracted.
            var additionalRatePriceAmount = NumberUtil.getMoneyAfterRound(decimal.MinusOne * payAmount * this.AdditionalRatePrice / 100);
            this.PayAmountWithAdditionalAmountOrDiscount = payAmount - additionalRatePriceAmount;
        }

        public virtual IEnumerable<TicketPayment> BuildTicketPayments()
        {
            return null;
        }

        /// <summary>
        /// Stores the context for later discount and logging calls, then compares magnitudes only,
        /// so the signs of PayableAmount and RequestPayAmount are ignored.
        /// </summary>
        public virtual bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;

            var payableAmount = Math.Abs(context.PayableAmount);
            var requestPayAmount = Math.Abs(context.RequestPayAmount);

            // A full check only verifies that PayAmount equals the payable amount minus what
            // GetPaidAmount reports, and leaves PayAmount and BookAmount untouched.
            if (context.FullCheck)
            {
                var payableTotalAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
                if(payableAmount - payableTotalAmount != this.PayAmount)
                {
                    msg =LocalizeExtensions.Localize("支付金额与应支付的金额不一致，请检查！", "PeltaLin.PaymentModule");
                    return false;
                }

                return true;
            }

            // Over-payment skips the cap, so the requested amount is taken as it is.
            if(context.AllowOverPay == true)
            {
                this.PayAmount = requestPayAmount;
                this.BookAmount = this.PayAmount;
                return true;
            }

            // For example, payable 50 with a request of 60 fails here, while a request of 30 sets
            // PayAmount and BookAmount to 30.
            if(requestPayAmount > payableAmount)
            {
                msg =LocalizeExtensions.Localize("支付金额大于应支付金额，请检查！", "PeltaLin.PaymentModule");
                return false;
            }

            this.PayAmount = requestPayAmount;
            this.BookAmount = this.PayAmount;

            return true;
        }

        /// <summary>
        /// Refund amounts are handled as negatives: RefundAmount and any given request are forced
        /// negative, and the pending amount is RefundAmount minus what GetRefundedAmount reports.
        /// For example, RefundAmount 100 with -30 already refunded leaves -70 pending, so a request
        /// of 80 fails, and no request or a request of 0 takes -70.
        /// </summary>
        public virtual bool CaculateForRefund(IPaymentRefundCaculateContext context, decimal? requestRefundAmount, out string msg)
        {
            msg = string.Empty;
            this.CurrentContext = context as IPaymentCaculateContext;
            this.RefundContext = context;

            var refundAmount = -Math.Abs(context.RefundAmount);
            var refundedAmount = context.GetRefundedAmount(this);

            var pendingRefundAmount = refundAmount - refundedAmount;
            var autoSet = !requestRefundAmount.HasValue;

            if (requestRefundAmount.HasValue)
            {
                requestRefundAmount = -Math.Abs(requestRefundAmount.Value);
            }
            else {
                requestRefundAmount = pendingRefundAmount;
            }
            
            if (Math.Abs(requestRefundAmount.Value) > Math.Abs(pendingRefundAmount))
            {
                msg = LocalizeExtensions.Localize("退款金额大于应退款金额，请检查！", "PeltaLin.PaymentModule");
                return false;
            }

            if (requestRefundAmount == 0)
            {
                requestRefundAmount = pendingRefundAmount;
                PayAmount = pendingRefundAmount;
            }
            else {
                PayAmount = requestRefundAmount.Value;
            }

            // With a cap set, an automatic request is cut to MaxRefundAmount and the method
            // returns at once, while an explicit request over the cap fails and zeroes PayAmount.
            if(this.MaxRefundAmount != null)
            {
                if (Math.Abs(this.MaxRefundAmount.Value) < Math.Abs(requestRefundAmount.Value))
                {
                    if (autoSet)
                    {
                        PayAmount = this.MaxRefundAmount.Value;
                        return true;
                    }
                    else {
                        msg = string.Format(LocalizeExtensions.Localize("{0}退款方式最多允许退款{1}元。", "PeltaLin.PaymentModule"), this.PaymentName, this.MaxRefundAmount.Value);
                        PayAmount = decimal.Zero;
                        return false;
                    }

                }
                PayAmount = requestRefundAmount.Value;
            }
            
            this.BookAmount = PayAmount;

            return true;
        }

        public virtual bool Premise(out string msg)
        {
            msg = string.Empty;
            return true;
        }
        public void InitTicketPaymentId()
        {
            this.TicketPaymentId = UIdGenerator.CreateNew();
        }

        /// <summary>
        /// Two payments are equal when their hash codes match, which by default means equal payment
        /// codes. Two nulls are equal, and a null never equals a non-null payment.
        /// </summary>
        public virtual bool Equals(IPayment x, IPayment y)
        {
            int? xHash = x?.GetHashCode();
            int? yHash = y?.GetHashCode();
            if(xHash == yHash)
            {
                return true;
            }

            return false;
        }

        public virtual int GetHashCode(IPayment obj)
        {
            if (obj == null)
                return 0;

            return obj.GetPaymentCode();
        }

        public virtual bool Equals(IPayment other)
        {
            return this.Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(this, obj as IPayment);
        }

        /// <summary>
        /// Routes through the virtual GetHashCode(IPayment), so a subclass override changes both
        /// hashing and Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetHashCode(this);
        }

        /// <summary>
        /// Accepts only an order payment that carries this payment's code, and clears any refund
        /// cap so that subclasses may set MaxRefundAmount afterwards.
        /// </summary>
        public virtual bool LoadOrderPaymentInfo(OrderPayment orderPayment)
        {
            if (orderPayment == null)
                return false;

            if (orderPayment.PaymentCode != paymentCode)
                return false;

            this.MaxRefundAmount = null;

            return true;
        }

        public decimal? MaxRefundAmount
        {
            get;
            protected set;
        }

        public virtual decimal? GetMinPayAmount(PaymentCaculateContext context)
        {
            return null;
        }

        public virtual decimal? GetMaxPayAmount(PaymentCaculateContext context)
        {
            return null;
        }

        public virtual bool AllowAutoCalculate
        {
            get { return true; }
        }

        public int? SurchargeDiscountType
        {
            get; set;
        }

        public virtual decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return this.PayAmount;
        }

        /// <summary>
        /// A null request, or a payment that disallows automatic calculation, falls back to
        /// GetActualPayAmount. Otherwise the request is clamped to whichever of GetMinPayAmount and
        /// GetMaxPayAmount are given. For example, with min 10 and max 50, a request of 60 becomes
        /// 50 and 5 becomes 10. A max below the min throws.
        /// </summary>
        public decimal GetValidRequestPayAmount(PaymentCaculateContext context, decimal? requestPayAmount = null)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }

            decimal validRequestPayAmount = decimal.Zero;
            if (requestPayAmount == null)
            {
                validRequestPayAmount = this.GetActualPayAmount(context);
            }
            else if (this.AllowAutoCalculate == false)
            {
                validRequestPayAmount = this.GetActualPayAmount(context);
            }
            else {
                var maxPayAmount = this.GetMaxPayAmount(context);
                var minPayAmount = this.GetMinPayAmount(context);

                if (maxPayAmount != null && minPayAmount != null)
                {
                    if (maxPayAmount < minPayAmount)
                    {
                        throw new Exception("实现错误");
                    }
                    if (requestPayAmount > maxPayAmount)
                    {
                        validRequestPayAmount = maxPayAmount.Value;
                    }
                    else if (requestPayAmount < minPayAmount)
                    {
                        validRequestPayAmount = minPayAmount.Value;
                    }
                    else {
                        validRequestPayAmount = requestPayAmount.Value;
                    }
                }
                else if (maxPayAmount != null)
                {
                    if (requestPayAmount > maxPayAmount)
                    {
                        validRequestPayAmount = maxPayAmount.Value;
                    }
                    else {
                        validRequestPayAmount = requestPayAmount.Value;
                    }
                }
                else if (minPayAmount != null)
                {
                    if (requestPayAmount < minPayAmount)
                    {
                        validRequestPayAmount = minPayAmount.Value;
                    }
                    else {
                        validRequestPayAmount = requestPayAmount.Value;
                    }
                }
                else {
                    validRequestPayAmount = requestPayAmount.Value;
                }
            }

            // A negative result from any branch is raised to zero.
            if (validRequestPayAmount < 0)
            {
                validRequestPayAmount = 0;
            }

            return validRequestPayAmount;
        }

        #region IPaymentCalculable
        public bool Calculate(PaymentCaculateContext context, out string msg)
        {
            return this.Caculate(context, out msg);
        }

        #endregion


        /// <summary>
        /// The log key is ticketSn when given; otherwise it is the order number from the payment
        /// context, then from the refund context, then an empty string.
        /// </summary>
        protected void WriteInfo(string className, string method, string description, string message, string ticketSn = null)
        {
            string ticket;
            if (!string.IsNullOrEmpty(ticketSn))
            {
                ticket = ticketSn;
            }
            else
            {
                ticket = this.CurrentContext?.GetOrderSN() ?? ((IOrderInfo)this.RefundContext)?.GetOrderSN() ?? string.Empty;
            }
            LogBuilder log = LogBuilder.Create(ticket);
            // The first tag is className, or className.method when a method is named.
            if (string.IsNullOrWhiteSpace(method))
            {
                log.AddDescriptionTag(className);
            }
            else
            {
                log.AddDescriptionTag(string.Format("{0}.{1}", className, method));
            }
            if (!string.IsNullOrWhiteSpace(description))
            {
                log.AddDescriptionTag(description);
            }
            if (!string.IsNullOrWhiteSpace(message))
            {
                log.AddMessage(message);
            }

            Logger.Info(log);
        }

        /// <summary>
        /// Copies PayAmount into BusiPayAmount at the start of processing.
        /// </summary>
        public virtual void OnPreparePaymentProcess()
        {
            this.BusiPayAmount = this.PayAmount;
        }
    }
}
