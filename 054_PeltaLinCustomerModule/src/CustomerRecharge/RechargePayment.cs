/*
 * Adapts a RechargeOrder to the payment-calculation context. A positive order amount becomes
 * OrderAmount, and anything else becomes RefundAmount. Every customer-with-payment, coupon, point,
 * discount, reduction and shopping-card request is refused with a message prefixed by the purchase
 * title. Adding or removing payments updates SelectedPayments and then recomputes the amounts
 * through UpdatePayableAmount. Refund methods are kept in a separate list that feeds
 * GetRefundedAmount and the payment's own refund calculation. OnCompletedBefore and
 * OrderConfirmation copy the built ticket payments and remark onto the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.CustomerModule.CustomerRecharge
{
    public class RechargePayment : PaymentCaculateContext, IPaymentRefundCaculateContext, IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// The wrapped order. UpdateOrderInfo overwrites its Paymemts and Remark, so it must run
        /// again after any change to it.
        /// </summary>
        private RechargeOrder order;
        private string title;
        /// <summary>
        /// Amount override set by SetRequestOrderAmount or SetRequestRefundAmount. While it is
        /// null, UpdatePayableAmount falls back to the order's own amount.
        /// </summary>
        private decimal? newOrderAmount;
        /// <summary>
        /// Refund methods the user chose, kept apart from SelectedPayments. Every refund method
        /// below creates this list lazily if it is null before using it.
        /// </summary>
        private List<IPayment> _selectedRefundMethods = new List<IPayment>();
        private IEnumerable<OrderPayment> _orderPayments = new List<OrderPayment>();

        /// <summary>
        /// Called with the added payment after a selection. After a removal it is called with the
        /// first remaining payment, or null if none remain. Its return value is ignored.
        /// </summary>
        public Func<IPayment, bool> OnSelectPaymentsChange { get; set; }

        /// <summary>
        /// Splits the order amount by sign. For example, 100 gives OrderAmount 100 and RefundAmount
        /// 0, -30 gives OrderAmount 0 and RefundAmount -30, and 0 takes the else branch, leaving
        /// both at 0.
        /// </summary>
        public RechargePayment(RechargeOrder order, PaymentEntrance paymentEntrance)
        {
            this.order = order;
            if (this.order.OrderAmount > 0)
            {
                this.OrderAmount = this.order.OrderAmount;
                RefundAmount = 0;
            }
            else
            {
                this.OrderAmount = 0;
                RefundAmount = this.order.OrderAmount;
            }
            
            // The title prefixes every refusal and failure message this class builds.
            this.title = GetTitle(paymentEntrance);
            this.DefaultSelectPayment = 1;
        }


        public override string ContextTypeName
        {
            get { return "RechargePayment"; }
        }

        public PaymentEntrance paymentEntrance { get; set; }

        /// <summary>
        /// Picks a localized label for the three listed purchase kinds. Any other entrance value
        /// falls back to the default recharge label.
        /// </summary>
        private string GetTitle(PaymentEntrance paymentEntrance)
        {
            switch (paymentEntrance)
            {
                case PaymentEntrance.BuyPassProductPayment:
                    return "购买次卡".Localize();
                case PaymentEntrance.BuyGiftPackagePayment:
                    return "购买礼品包".Localize();
                case PaymentEntrance.BuyShoppingcardPayment:
                    return "购买购物卡".Localize();
                default:
                    return "充值".Localize();
            }
        }
        public override long OrderUId
        {
            get { return this.order.OrderUid; }
        }

        public override string GetOrderSN()
        {
            return this.order.OrderSN;
        }

        public override int UseCouponCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Accepts a customer change without doing anything. The overload that also takes a payment
        /// refuses instead.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = this.title + "不允许使用会员".Localize();
            return false;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = this.title + "不允许使用购物卡".Localize();
            canUseShoppingCardCosts = null;
            return false;
        }

        /// <summary>
        /// Like the other promotion hooks here, this refuses and zeroes its outputs. The payable
        /// amount therefore changes only through SetRequestOrderAmount or SetRequestRefundAmount.
        /// </summary>
        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = this.title + "不支持使用整单立减".Localize();
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = this.title + "不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = this.title + "不支持使用整单折扣".Localize();
            deductionAmount = 0;
            return false;
        }

        /// <summary>
        /// Stores the amount both as RequestOrderAmount and as the override, then recomputes. For
        /// example, an order of 100 with a request of 80 gives PayableAmount 80, while a request of
        /// -20 gives RefundAmount -20 and OrderAmount 0. Passing null restores the order's own
        /// amount.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            this.RequestOrderAmount = amount;
            this.newOrderAmount = amount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = this.title + "不支持使用优惠券".Localize();
            usedCouponDiscountMoney = 0;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = this.title + "不支持使用积分".Localize();
            usePointAmount = 0;
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = this.title + "不支持使用购物卡".Localize();
            return false;
        }

        /// <summary>
        /// Points are not supported, so no point value converts to money and the usable range below
        /// is 0 to 0.
        /// </summary>
        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            return 0M;
        }

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            maxValue = 0;
            minValue = 0;
        }

        public override decimal GetPassProductAmount()
        {
            return 0M;
        }

        internal RechargeOrder GetOrder()
        {
            return order;
        }

        /// <summary>
        /// Ignores any requested override and reports 0 for non-positive orders. For example, an
        /// order amount of -30 returns 0.
        /// </summary>
        public override decimal GetOriginalAmount()
        {
            if (order.OrderAmount > 0) return order.OrderAmount;

            return decimal.Zero;
        }

        /// <summary>
        /// Recomputes the amounts from the current override or the order amount. It always
        /// succeeds.
        /// </summary>
        public override bool InitOrderInfo(out string msg)
        {
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            //必须将订单已收金额归零
            RequestPayAmount = 0;
            // The list is created if missing, otherwise cleared in place rather than replaced.
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            else
            {
                SelectedPayments.Clear();
            }

            return this.OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Central recompute that the other handlers call. With no override and an order of -50,
        /// PayableAmount is -50, RefundAmount is -50 and OrderAmount is 0. Zero takes the
        /// non-negative path, which sets both RefundAmount and OrderAmount to 0.
        /// </summary>
        protected virtual void UpdatePayableAmount()
        {
            PayableAmount = newOrderAmount ?? this.order.OrderAmount;
            if (this.PayableAmount < 0)
            {
                RefundAmount = this.PayableAmount;
                this.OrderAmount = 0;
                return;
            }
            RefundAmount = 0;
            this.OrderAmount = this.PayableAmount;
        }

        /// <summary>
        /// The payment argument is not used; the recompute is the same for every caller.
        /// </summary>
        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();
            return true;
        }

        /// <summary>
        /// Flattens each selected payment's ticket payments, in selection order, into one new list.
        /// </summary>
        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            foreach (var method in SelectedPayments)
            {
                ticketPayments.AddRange(method.BuildTicketPayments());
            }
            return ticketPayments;
        }

        /// <summary>
        /// Returns false with an empty message. The order's payments and remark are written by
        /// OnCompletedBefore and OrderConfirmation, not here.
        /// </summary>
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
      
            return false;
        }

        /// <summary>
        /// Any exception while refreshing the order becomes a false result whose message is the
        /// title, the failure text and the exception message.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                this.UpdateOrderInfo();
                msg = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                msg = this.title + "失败！".Localize() + e.Message;
                return false;
            }
        }

        /// <remarks>
        /// 请注意每次更新的，如果以后有需要修改order对象的地方，请务必调用该方法刷新相关属性
        /// </remarks>
        private void UpdateOrderInfo()
        {
            // A fresh list is assigned on each call, so repeated calls replace earlier payments
            // instead of appending to them.
            var TicketPayments = this.BuildTicketPayments();
            this.order.Paymemts = TicketPayments;
            this.order.Remark = this.GetRemark();
        }

        /// <summary>
        /// Same refresh-and-catch behaviour as OnCompletedBefore.
        /// </summary>
        public override bool OrderConfirmation(out string msg)
        {
            try
            {
                this.UpdateOrderInfo();
                msg = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                msg = this.title + "失败！".Localize() + e.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            // A payment whose code is 48 is refused while the payable amount is exactly zero.
            if (this.PayableAmount == 0 && payment != null && payment.GetPaymentCode() == 48)
            {
                msg = "充值金额不能为零！".Localize();
                return false;
            }
            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            // Unlike OnSelectedPaymentsChanged, this add does not check whether the payment is
            // already in the list.
            this.SelectedPayments.Add(payment);

            OnSelectPaymentsChange?.Invoke(payment);

            return this.OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // Any amount already requested for payment is reset before the removal and recompute.
            this.RequestPayAmount = 0;
            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            this.SelectedPayments.Remove(payment);

            OnSelectPaymentsChange?.Invoke(this.SelectedPayments?.FirstOrDefault());

            return this.OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Resets RequestPayAmount and adds the payment only if it is missing. It does not
        /// recompute the payable amount, unlike OnPaymentSelected.
        /// </summary>
        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;

            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            if (!this.SelectedPayments.Contains(payment))
            {
                this.SelectedPayments.Add(payment);
            }

            return true;
        }

        /// <summary>
        /// Splits the remaining amount, PayableAmount minus GetPaidAmount(payment), across the
        /// cards in order, writing each card's UseAmount back onto its DTO. For example, with 80
        /// remaining and no requested amounts, a card with balance 50 takes 50, leaving 30. The
        /// next card, with balance 40, takes 30, leaving 0, and any later card takes 0.
        /// </summary>
        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
            decimal resAmount = this.PayableAmount - this.GetPaidAmount(payment);

            var prepaidCardDtos = new List<PrepaidCardCost>();
            foreach (var dto in selectedPrepaidCards)
            {
                // A requested amount that fits the remainder is honoured but capped at the card
                // balance. For example, a request of 60 against a balance of 50 uses 50.
                if (dto.UseAmount > 0 && dto.UseAmount <= resAmount)
                {
                    if (dto.UseAmount >= dto.Balance)
                    {
                        dto.UseAmount = dto.Balance;
                        resAmount -= dto.Balance;
                    }
                    else
                    {
                        resAmount -= dto.UseAmount;
                    }
                }
                else if (resAmount >= dto.Balance)
                {
                    dto.UseAmount = dto.Balance;
                    resAmount -= dto.Balance;
                }
                else
                {
                    // Otherwise the card takes whatever remains, and the remainder drops to zero.
                    dto.UseAmount = resAmount;
                    resAmount -= resAmount;
                }

                // Each cost gets a new id from UIdGenerator and is tied to this order's uid and
                // the card's uid.
                prepaidCardDtos.Add(new PrepaidCardCost
                {
                    amount = dto.UseAmount,
                    CanUseAmount = dto.Balance,
                    id = UIdGenerator.CreateNew(),
                    ticketUid = this.OrderUId,
                    prepaidCardUid = dto.UId,
                    balance = dto.Balance,
                    CardNo = dto.CardNumber
                });
            }
            prepaidCardCosts = prepaidCardDtos;
            return true;
        }

        #region IOrderInfo

        /// <summary>
        /// IOrderInfo members that this context does not provide throw NotSupportedException.
        /// </summary>
        public IEnumerable<IOrderPartial> OrderPartials
        {
            get { throw new NotSupportedException(); }
        }

        public IEnumerable<OrderDiscountDetail> GetOrderDiscountDetails()
        {
            throw new NotSupportedException();
        }

        #endregion


        /// <summary>
        /// Zero or negative. It holds the payable amount when that is below zero, and 0 otherwise.
        /// </summary>
        public decimal RefundAmount { get; private set; }

        public override PaymentRefundMode PaymentRefundMode => PaymentRefundMode.RefundOrder;//订单

        //原单退款模式，银联支付不能退款
        public bool FilterRefundPaymentByOrderRule(IPayment payment)
        {
            // Only code 2 is excluded; every other payment passes the filter.
            if (payment.GetPaymentCode() == 2)
            {
                return false;
            }
            return true;
        }

        public IEnumerable<OrderPayment> GetOrderPayments()
        {
            
            // Falls back to a new empty list if the field is null.
            return _orderPayments ?? new List<OrderPayment>();
        }

        //获取已退款金额
        public decimal GetRefundedAmount(IPayment payment)
        {
            // Sums PayAmount over the selected refund methods other than the given one, compared
            // with Equals. For example, methods paying 10, 20 and 5, queried with the 20 one, give
            // 15.
            if (_selectedRefundMethods == null)
            {
                return 0.00M;
            }
            return _selectedRefundMethods.Where(item => !item.Equals(payment)).Sum(item => item.PayAmount);
        }

        /// <summary>
        /// Adds the method once, then recomputes and lets that payment calculate its refund share.
        /// </summary>
        public bool OnRefundPaymentSelected(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null)
            {
                _selectedRefundMethods = new List<IPayment>();
            }
            if (!_selectedRefundMethods.Contains(payment))
            {
                _selectedRefundMethods.Add(payment);
            }
            return OnRefundableAmountChanged(payment, out msg);
        }

        /// <summary>
        /// Removes the method and recomputes with null, so no payment recalculates its refund.
        /// </summary>
        public bool OnRemoveRefundPayment(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null)
            {
                _selectedRefundMethods = new List<IPayment>();
            }
            _selectedRefundMethods.Remove(payment);
            return OnRefundableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Resets RequestPayAmount and adds the method if it is missing, without recomputing.
        /// </summary>
        public bool OnSelectedRefundPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            if (_selectedRefundMethods == null)
            {
                _selectedRefundMethods = new List<IPayment>();
            }
            if (!_selectedRefundMethods.Contains(payment))
            {
                _selectedRefundMethods.Add(payment);
            }
            return true;
        }

        public bool OnClearRefundPayments(out string msg)
        {
            if (_selectedRefundMethods == null)
            {
                _selectedRefundMethods = new List<IPayment>();
            }
            _selectedRefundMethods.Clear();
            return OnRefundableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Refreshes the amounts first. A non-null payment then runs CaculateForRefund against this
        /// context, and a null payment returns true with an empty message.
        /// </summary>
        private bool OnRefundableAmountChanged(IPayment payment, out string msg)
        {
            msg = "";
            UpdatePayableAmount();
            return payment?.CaculateForRefund(this, null, out msg) ?? true;
        }

        /// <summary>
        /// Only zero or negative amounts are accepted; a positive one throws ArgumentException. For
        /// example, -40 gives PayableAmount -40, RefundAmount -40 and OrderAmount 0.
        /// RequestOrderAmount is left unchanged.
        /// </summary>
        public bool SetRequestRefundAmount(decimal refundAmount, out string msg)
        {
            if (refundAmount > 0) throw new ArgumentException();
            this.newOrderAmount = refundAmount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Exposes the live refund list, not a copy.
        /// </summary>
        public IEnumerable<IPayment> SelectedRefundMethods
        {
            get { return _selectedRefundMethods; }
        }

        IEnumerable<SaleGuider> IOrderInfo.SaleGuiders => SaleGuiders;
    }

}
