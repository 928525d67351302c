using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;

    /// <summary>
    /// The payment context of a store order paid from the cart (the main half; its other half, 074
    /// StoreOrderPaymentCaculateContext.cs, submits the tickets). Written from its derived contexts
    /// (BalanceDueEnableChangeOrderContext, ChangeOrderPaymentCaculateContext, PaymentContext_ChineseFood
    /// and its children) and StoreOrderPayCompleteProcess: the amounts come from the cart's ticket (its
    /// total already holds the cart's promotions and coupons), the payments from the payment module's
    /// selected payments, and the ticket is built and saved before completion, then completed and
    /// submitted.
    /// </summary>
    public partial class StoreOrderPaymentCaculateContext
    {
        protected V_Ticket shoppingcart;
        protected PosTouch._Model.ShoppingcartInstance shoppingcartInstance;
        private readonly ShoppingcartExternalInfo externalInfo;
        private StoreOrderPayCompleteProcess process;
        private List<HttpDataProvider> behindHttps = new List<HttpDataProvider>();
        private long? orderUId;
        private List<TicketPayment> appliedPayments;
        private string orderSN;

        public StoreOrderPaymentCaculateContext(V_Ticket shoppingcart, Customer customer)
            : this(shoppingcart, customer, null)
        {
        }

        public StoreOrderPaymentCaculateContext(V_Ticket shoppingcart, Customer customer, ShoppingcartExternalInfo shoppingcartExternalInfo)
        {
            this.shoppingcart = shoppingcart;
            this.externalInfo = shoppingcartExternalInfo;
            this.ViewController = new StoreOrderViewController();
            OrderType = 1;
            OrderDiscount = 100;
            Deposit = shoppingcart.Deposit ?? 0;
            Customer = customer;
            OrderAmount = shoppingcart.TotalAmount;
            UsePassProduct = shoppingcartExternalInfo?.ApplyPassProduct ?? true;
            if (shoppingcart.Coupons != null)
            {
                SelectedCoupons = shoppingcart.Coupons.Select(o => new CouponCost() { PromotionCoupon = o, ScanCode = o.Code }).ToList();
            }
            SetRemark(shoppingcart.Remark);
        }

        /// <summary>Builds the ticket from the cart and the payments (made when first needed: it reads the user's settings).</summary>
        private StoreOrderPayCompleteProcess completeProcess => process ?? (process = new StoreOrderPayCompleteProcess());

        /// <summary>Submits the built tickets (see the other half).</summary>
        protected StoreOrderViewController ViewController { get; private set; }

        /// <summary>The ticket built for this payment (before completion), with its lines and payments.</summary>
        public Ticket Ticket { get; protected set; }

        public List<TicketItem> TicketItems { get; protected set; }

        public List<TicketPayment> Payments { get; protected set; }

        /// <summary>Money taken off by the customer's points.</summary>
        public decimal UsePointAmount { get; protected set; }

        #region IShoppingcartContext / IPassProductUseable

        public V_Ticket Shoppingcart => shoppingcart;

        public cn.dalrerio.peltalin.checkout.discount.DiscountResult DiscountResult => shoppingcart?.DiscountResult;

        public IPaymentProductProvider PaymentProductProvider => null;

        public CheckoutResponseModel CheckoutResponseModel => shoppingcartInstance?.LastCheckoutResult;

        public bool IsFormHangOrder => HangOrderTableMarkNo > 0;

        public long HangOrderTableMarkNo => externalInfo?.CURRENTTAKEORDERMARKNO ?? 0;

        public IEnumerable<long> HangOrderMergeTableMarkNos => externalInfo?.CURRENTTAKEORDERMARKNOS;

        public bool UsePassProduct { get; set; }

        /// <summary>The part of the cart's total that the customer's pass products (count cards) cover.</summary>
        public override decimal GetPassProductAmount()
        {
            if (!UsePassProduct || shoppingcart?.Items == null)
            {
                return 0m;
            }
            return shoppingcart.Items.Where(o => o != null && !o.IsPaid && o.AppliedCustomerPassProductUid > 0).Sum(o => o.PromotionalMoney);
        }

        #endregion

        #region order

        public override long OrderUId
        {
            get
            {
                if (!orderUId.HasValue)
                {
                    // A booking's balance settles the booking's ticket.
                    orderUId = shoppingcart.AppointmentTicketUId > 0
                        ? shoppingcart.AppointmentTicketUId
                        : UIdGenerator.GenerateUid(GetOrderSN());
                }
                return orderUId.Value;
            }
        }

        public override string GetOrderSN()
        {
            if (orderSN == null)
            {
                orderSN = GlobalProperty.NewSN;
            }
            return orderSN;
        }

        public override decimal GetOriginalAmount()
        {
            return shoppingcart.OriginalTotalAmount;
        }

        public override int UseCouponCount => UsedCoupons?.Count() ?? 0;

        public override bool InitOrderInfo(out string msg)
        {
            msg = string.Empty;
            OrderAmount = shoppingcart.TotalAmount;
            SetUseCoupons(SelectedCoupons, out decimal couponMoney, out msg);
            UpdatePayableAmount();
            return true;
        }

        /// <summary>
        /// The amount still to pay: the requested amount (else the cart's total) less the deposit, the
        /// pass products, the order discount, the points and what merged orders already paid.
        /// </summary>
        protected virtual decimal UpdatePayableAmount()
        {
            decimal amount = (RequestOrderAmount ?? shoppingcart.TotalAmount)
                - Deposit - GetPassProductAmount() - OrderEntireDiscount - UsePointAmount - PartialPaidAmount;
            PayableAmount = amount;
            return amount;
        }

        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            msg = string.Empty;
            if (amount.HasValue && amount.Value < 0)
            {
                msg = "金额不能小于零！".Localize();
                return false;
            }
            RequestOrderAmount = amount;
            UpdatePayableAmount();
            return true;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = string.Empty;
            deductionAmount = 0m;
            if (discount < 0 || discount > 100)
            {
                msg = "折扣必须在0到100之间！".Localize();
                return false;
            }
            OrderDiscount = discount;
            decimal baseAmount = GetOrderDiscountBaseOnAmount() - GetPassProductAmount();
            deductionAmount = Math.Round(baseAmount * (100 - discount) / 100, 2);
            OrderEntireDiscount = deductionAmount;
            UpdatePayableAmount();
            return true;
        }

        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            Customer = customer;
            UsePoint = null;
            UsePointAmount = 0m;
            UpdatePayableAmount();
            return true;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            if (!ChangeCustomer(customer, needRunPromotion, out msg))
            {
                return false;
            }
            return OnPayableAmountChanged(payment, out msg);
        }

        #endregion

        #region coupons

        /// <summary>The cart's coupons that this order consumes.</summary>
        protected virtual IEnumerable<PromotionCoupon> GetCouponsForConsume()
        {
            return shoppingcart?.UsedCoupons?.ToList() ?? new List<PromotionCoupon>();
        }

        private static string CouponCodeOf(CouponCost o)
        {
            return o?.PromotionCoupon?.Code ?? o?.ScanCode;
        }

        /// <summary>
        /// The cart takes the coupons into its total; the payment keeps those the cart consumes and
        /// shows their discount (from the cart's last checkout).
        /// </summary>
        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = string.Empty;
            SelectedCoupons = couponCosts?.Where(o => o != null).ToList() ?? new List<CouponCost>();
            var consumable = new HashSet<string>(GetCouponsForConsume().Where(o => o != null && !string.IsNullOrEmpty(o.Code)).Select(o => o.Code));
            UsedCoupons = SelectedCoupons.Where(o => consumable.Contains(CouponCodeOf(o) ?? string.Empty)).ToList();
            var usedCodes = new HashSet<string>(UsedCoupons.Select(CouponCodeOf));
            usedCouponDiscountMoney = CheckoutResponseModel?.GetUsedCouponDiscountDetails()?
                .Where(o => o?.Coupon != null && usedCodes.Contains(o.Coupon.Code))
                .Sum(o => o.FinaOffsetAmount) ?? 0m;
            UsedCouponDiscountMoney = usedCouponDiscountMoney;
            return true;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            msg = string.Empty;
            var used = new HashSet<string>((UsedCoupons ?? Enumerable.Empty<CouponCost>()).Select(CouponCodeOf));
            couponCodes = (SelectedCoupons ?? Enumerable.Empty<CouponCost>())
                .Where(o => !used.Contains(CouponCodeOf(o)))
                .Select(o => new UnusedCoupon
                {
                    Code = CouponCodeOf(o),
                    RuleName = o.PromotionCoupon?.Name,
                    Reason = "订单不满足优惠券的使用条件".Localize()
                }).ToList();
            return true;
        }

        #endregion

        #region points

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            minValue = 0m;
            maxValue = Customer != null && Customer.UId > 0
                ? (CheckoutResponseModel?.OptimizationCustomerMoneyFromPoint?.Key ?? 0m)
                : 0m;
        }

        /// <summary>Money for the points at the rate of the cart's last checkout.</summary>
        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue);
            var rate = CheckoutResponseModel?.OptimizationCustomerMoneyFromPoint;
            if (maxValue <= 0 || rate == null || rate.Value.Key <= 0)
            {
                usedPoint = 0m;
                return 0m;
            }
            if (usedPoint > maxValue)
            {
                usedPoint = maxValue;
            }
            if (usedPoint < minValue)
            {
                usedPoint = minValue;
            }
            return Math.Round(usedPoint * rate.Value.Value / rate.Value.Key, 2);
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = string.Empty;
            if (Customer == null || Customer.UId <= 0)
            {
                usePointAmount = 0m;
                msg = "请先选择会员！".Localize();
                return false;
            }
            usePointAmount = GetExchangeMoneyByCustomerPoint(ref point);
            UsePoint = point;
            UsePointAmount = usePointAmount;
            UpdatePayableAmount();
            return true;
        }

        #endregion

        #region cards

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = string.Empty;
            decimal rest = PayableAmount - GetPaidAmount(payment);
            var costs = new List<ShoppingCardCost>();
            foreach (var card in shoppingCardCosts ?? Enumerable.Empty<ShoppingCardDto>())
            {
                decimal use = Math.Min(Math.Max(rest, 0m), card.Balance);
                card.UseAmount = use;
                rest -= use;
                costs.Add(new ShoppingCardCost
                {
                    Id = UIdGenerator.CreateNew(),
                    TicketUId = OrderUId,
                    ShoppingCardUId = card.UId,
                    Amount = use,
                    CanUseAmount = card.Balance
                });
            }
            canUseShoppingCardCosts = costs;
            return true;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            SelectedShoppingCards = shoppingCardCosts?.ToList();
            if (!GetCanUseShoppingcard(payment, shoppingCardCosts, out IEnumerable<ShoppingCardCost> costs, out msg))
            {
                return false;
            }
            UsedShoppingCards = costs.Where(o => o.Amount > 0).ToList();
            return true;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
            decimal rest = PayableAmount - GetPaidAmount(payment);
            var costs = new List<PrepaidCardCost>();
            foreach (var card in selectedPrepaidCards ?? Enumerable.Empty<PrepaidCardDto>())
            {
                decimal use = Math.Min(Math.Max(rest, 0m), card.Balance);
                card.UseAmount = use;
                rest -= use;
                costs.Add(new PrepaidCardCost
                {
                    amount = use,
                    CanUseAmount = card.Balance,
                    id = UIdGenerator.CreateNew(),
                    ticketUid = OrderUId,
                    prepaidCardUid = card.UId,
                    balance = card.Balance,
                    CardNo = card.CardNumber
                });
            }
            prepaidCardCosts = costs;
            return true;
        }

        #endregion

        #region payments

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();
            if (payment != null)
            {
                return payment.Caculate(this, out msg);
            }
            return true;
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            if (payment != null && !SelectedPayments.Contains(payment))
            {
                SelectedPayments.Add(payment);
            }
            return OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            RequestPayAmount = 0;
            if (payment != null && !SelectedPayments.Contains(payment))
            {
                SelectedPayments.Add(payment);
            }
            return true;
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            RequestPayAmount = 0;
            SelectedPayments.Remove(payment);
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            RequestPayAmount = 0;
            SelectedPayments.Clear();
            return OnPayableAmountChanged(null, out msg);
        }

        /// <summary>The ticket's payments: what each selected payment books.</summary>
        protected virtual List<TicketPayment> BuildTicketPayments()
        {
            var ticketPayments = appliedPayments != null ? new List<TicketPayment>(appliedPayments) : completeProcess.BuildTicketPayments(this);
            ticketPayments.ForEach(o => o.TicketUId = OrderUId);
            return ticketPayments;
        }

        /// <summary>The ticket's lines from the cart's lines.</summary>
        public virtual List<TicketItem> BuildToTicketItems(Ticket t)
        {
            return completeProcess.BuildToTicketItems(t, this);
        }

        #endregion

        #region completion

        public override bool OrderConfirmation(out string msg)
        {
            return PayConfirmation(out msg);
        }

        /// <summary>
        /// Builds the ticket, its lines and payments from the cart and the payments, and saves it (not
        /// yet complete), so that completion and the merged/refund contexts work on the saved ticket.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        {
            msg = string.Empty;
            try
            {
                var ticket = completeProcess.BuildTicket(this);
                Ticket = ticket;
                TicketItems = BuildToTicketItems(ticket) ?? new List<TicketItem>();
                // The payments' own discounts are spread over the lines and the ticket first; the
                // payments so applied are what BuildTicketPayments hands on from then.
                completeProcess.ApplyToTicket(ticket, TicketItems, this, out IEnumerable<TicketPayment> paid);
                appliedPayments = paid?.ToList();
                Payments = BuildTicketPayments() ?? new List<TicketPayment>();
                ticket.ShoppingCardCostList = UsedShoppingCards?.ToList();
                ticket.PrepaidCardCosts = UsedPrepaidCards?.ToList();
                CheckBrandNumber(ticket);

                var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
                if (!ticketRepository.AddTicket(ticket, Payments, TicketItems))
                {
                    msg = "保存订单失败！".Localize();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = "保存订单失败！".Localize() + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Saves what the payment changes on the ticket: the change given, then the completed ticket
        /// with its payments and lines.
        /// </summary>
        protected virtual void DoSaveChange(List<TicketPayment> payments, Ticket ticket)
        {
            ticket.ChangeMoney = ChangeAmount;
            completeProcess.UpdateTicketInfoWithPayInfo(ticket, TicketItems, payments);
        }

        /// <summary>Completes the saved ticket and submits it.</summary>
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            if (Ticket == null && !OnCompletedBefore(out msg))
            {
                return false;
            }
            try
            {
                DoSaveChange(Payments, Ticket);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            return SubmitTicket(Ticket, out msg, externalInfo?.ApplyCustomerPoint ?? false);
        }

        /// <summary>
        /// A part of a paid payment of the order was refunded (partial payment): the refund is kept
        /// beside the paid payment it belongs to.
        /// </summary>
        public virtual bool OnCompletedOfPartialRefund(PaidTicketPayment paidTicketPayment, TicketPayment refundTicketPayment, out string msg)
        {
            string message = string.Empty;
            bool result = base.OnCompletedOfPartialRefund(paidTicketPayment, refundTicketPayment, ref message);
            msg = message;
            return result;
        }

        /// <summary>The payment module hands a paid payment's refund here; a paid payment goes to the overload above.</summary>
        public override bool OnCompletedOfPartialRefund(TicketPayment paidTicketPayment, TicketPayment refundTicketPayment, ref string msg)
        {
            var paid = paidTicketPayment as PaidTicketPayment;
            if (paid == null)
            {
                return base.OnCompletedOfPartialRefund(paidTicketPayment, refundTicketPayment, ref msg);
            }
            bool result = OnCompletedOfPartialRefund(paid, refundTicketPayment, out string message);
            msg = message;
            return result;
        }

        /// <summary>A part payment of the order was completed (partial payment); a store order keeps nothing more.</summary>
        public virtual bool OnCompletedOfPartialPay(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        /// <summary>Writes a step of this payment to the log, with the context's kind and order.</summary>
        protected void WriteInfo(string name, object value)
        {
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info(string.Format("[{0}:{1}] {2}: {3}", ContextTypeName, orderUId, name, value));
        }

        /// <summary>
        /// Keeps the payment steps taken so far with the cart, so that the next payment of the order
        /// (partial payment) opens with them (PaymentPageMemory.FromTicket).
        /// </summary>
        protected void DoSavePaymentSnapshot()
        {
            if (PaymentSnapshot == null || shoppingcart == null)
            {
                return;
            }
            shoppingcart.PaymentSnapshot = PaymentSnapshot;
        }

        /// <summary>No points plugin is held: the points of the ticket come with its upload.</summary>
        private bool addScore()
        {
            return true;
        }

        #endregion
    }
}
