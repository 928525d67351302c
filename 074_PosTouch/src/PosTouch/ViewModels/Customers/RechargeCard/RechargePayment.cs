/*
 * Acts as the payment and refund context for a RechargeOrder whose OrderAmount can be positive (a
 * charge) or non-positive (a refund). Every recalculation goes through UpdatePayableAmount. It
 * takes the order's amount, or an override set by SetRequestOrderAmount or SetRequestRefundAmount,
 * and splits it into OrderAmount and RefundAmount by sign. Customer changes with a payment,
 * shopping cards, coupons, points, reductions and discounts are all rejected with a message
 * prefixed by the entrance title. Selected payments and selected refund methods are kept in
 * separate lists. OrderConfirmation or OnCompletedBefore copies the payments and remark back onto
 * the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    public class RechargePayment : PaymentCaculateContext, IPaymentRefundCaculateContext, IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// Overrides the order's own amount when non-null; UpdatePayableAmount reads it on every
        /// recalculation.
        /// </summary>
        private decimal? newOrderAmount = null;
        private RechargeOrder order;
        private string title;

        public RechargePayment(RechargeOrder order, PaymentEntrance paymentEntrance)
        {
            this.order = order;
            // Splits by sign: an amount of 80 gives OrderAmount 80 and RefundAmount 0, while -50
            // gives OrderAmount 0 and RefundAmount -50, keeping the negative sign.
            if (this.order.OrderAmount > 0)
            {
                OrderAmount = this.order.OrderAmount;
                RefundAmount = 0;
            }
            else
            {
                OrderAmount = 0;
                RefundAmount = this.order.OrderAmount;
            }

            // Uses the constructor argument; the title becomes the prefix of every rejection
            // message below.
            title = GetTitle(paymentEntrance);
            DefaultSelectPayment = 1;
        }

        public PaymentEntrance paymentEntrance { get; set; }

        public Func<IPayment, bool> OnSelectPaymentsChange { get; set; }

        private string GetTitle(PaymentEntrance paymentEntrance)
        {
            switch (paymentEntrance)
            {
                case PaymentEntrance.BuyPassProductPayment:
                    return "购买次卡";
                case PaymentEntrance.BuyGiftPackagePayment:
                    return "购买礼品包";
            }
            // Any entrance other than the two listed falls back to the default title.
            return "充值";
        }

        public override long OrderUId
        {
            get
            {
                return order.OrderUid;
            }
        }

        public override string GetOrderSN()
        {
            return order.OrderSN;
        }

        public override int UseCouponCount
        {
            get
            {
                return 0;
            }
        }

        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = title + "不允许使用会员";
            return false;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
            // Remaining due is payable minus what the given payment has already covered. Cards are
            // then consumed in enumeration order.
            decimal lastDue = PayableAmount;
            lastDue = lastDue - GetPaidAmount(payment);
            List<PrepaidCardCost> list = new List<PrepaidCardCost>();
            // Writes the amount each card will pay back into its UseAmount on the passed DTOs.
            // Example: with 70 due, card A asking 50 with balance 80 pays 50, leaving 20. Card B
            // asking 0 with balance 40 then pays 20, leaving 0.
            foreach (var cost in selectedPrepaidCards)
            {
                // A requested amount is kept only when it is positive and fits in the remaining
                // due, capped at the card's balance.
                if (cost.UseAmount > 0 && cost.UseAmount <= lastDue)
                {
                    if (cost.UseAmount >= cost.Balance)
                    {
                        cost.UseAmount = cost.Balance;
                        lastDue -= cost.Balance;
                    }
                    else
                    {
                        lastDue -= cost.UseAmount;
                    }
                }
                else
                {
                    // Otherwise the card pays the smaller of its balance and the remaining due,
                    // whatever was requested.
                    if (lastDue >= cost.Balance)
                    {
                        cost.UseAmount = cost.Balance;
                        lastDue -= cost.Balance;
                    }
                    else
                    {
                        cost.UseAmount = lastDue;
                        // Leaves the remaining due at zero, so later cards in this branch are
                        // assigned zero.
                        lastDue -= lastDue;
                    }
                }
                list.Add(new PrepaidCardCost
                {
                    amount = cost.UseAmount,
                    CanUseAmount = cost.Balance,
                    id = UIdGenerator.CreateNew(),
                    ticketUid = OrderUId,
                    prepaidCardUid = cost.UId,
                    balance = cost.Balance,
                    CardNo = cost.CardNumber
                });
            }
            prepaidCardCosts = list;
            return true;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = title + "不允许使用购物卡";
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = title + "不支持使用整单立减";
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = title + "不支持使用优惠券";
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = title + "不支持使用整单折扣";
            deductionAmount = 0;
            return false;
        }

        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            // Passing null clears the override, so the next recalculation uses the order's own
            // amount again.
            RequestOrderAmount = amount;
            newOrderAmount = amount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = title + "不支持使用优惠券";
            usedCouponDiscountMoney = 0;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = title + "不支持使用积分";
            usePointAmount = 0;
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = title + "不支持使用购物卡";
            return false;
        }

        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            return 0;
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

        public override decimal GetOriginalAmount()
        {
            // A refund order reports an original amount of 0.
            if (order.OrderAmount > 0)
            {
                return order.OrderAmount;
            }
            return 0;
        }

        public override bool InitOrderInfo(out string msg)
        {
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            // Creates the list lazily so that Clear never runs on null; the payable split is then
            // recomputed.
            if (SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            this.SelectedPayments.Clear();
            return OnPayableAmountChanged(null, out msg);
        }

        protected virtual void UpdatePayableAmount()
        {
            // The override takes priority even when it is zero; only null falls back to the order
            // amount.
            decimal amount = newOrderAmount == null ? order.OrderAmount : newOrderAmount.GetValueOrDefault();
            PayableAmount = amount;
            if (PayableAmount < 0)
            {
                RefundAmount = PayableAmount;
                OrderAmount = 0;
            }
            else
            {
                RefundAmount = 0;
                OrderAmount = PayableAmount;
            }
        }

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();
            return true;
        }

        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            // Each selected payment builds its own ticket payments, which are concatenated in
            // selection order.
            foreach (var selectedPayment in SelectedPayments)
            {
                ticketPayments.AddRange(selectedPayment.BuildTicketPayments());
            }
            return ticketPayments;
        }

        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;
            return isSuccess;
        }

        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                // Any exception thrown while building payments is turned into a false result with
                // the title and exception text, instead of propagating.
                UpdateOrderInfo();

                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = title + "失败！" + ex.Message;
                return false;
            }
        }

        private void UpdateOrderInfo()
        {
            List<TicketPayment> ticketPayments = BuildTicketPayments();
            // Replaces the order's payment list entirely with the currently selected payments.
            order.Paymemts = ticketPayments;
            order.Remark = GetRemark();
        }

        public override bool OrderConfirmation(out string msg)
        {
            try
            {
                UpdateOrderInfo();

                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = title + "失败！" + ex.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            // When nothing is payable, the payment whose code is 48 is rejected; other payments
            // are still accepted at zero.
            if (PayableAmount == 0 && payment?.GetPaymentCode() == 48)
            {
                msg = "充值金额不能为零！";
                return false;
            }

            if (SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            this.SelectedPayments.Add(payment);
            // Listeners are notified before the amounts are recomputed.
            OnSelectPaymentsChange?.Invoke(payment);
            return OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            this.SelectedPayments.Remove(payment);
            // The callback receives the first remaining payment, or null once the last one is
            // removed.
            OnSelectPaymentsChange?.Invoke(this.SelectedPayments?.FirstOrDefault());
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }
            // Adds without duplicates and, unlike selecting or removing, does no recalculation.
            if (!SelectedPayments.Contains(payment))
                this.SelectedPayments.Add(payment);
            return true;
        }

        public IEnumerable<IOrderPartial> OrderPartials
        {
            get
            {
                return Enumerable.Empty<IOrderPartial>();
            }
        }

        public IEnumerable<OrderDiscountDetail> GetOrderDiscountDetails()
        {
            return Enumerable.Empty<OrderDiscountDetail>();
        }

        public decimal RefundAmount { get; private set; }

        public override PaymentRefundMode PaymentRefundMode
        {
            get { return PaymentRefundMode.Refund; }
        }

        public bool FilterRefundPaymentByOrderRule(IPayment payment)
        {
            // Payments with code 2 are always excluded from refund; every other code is allowed.
            if (payment.GetPaymentCode() == 2)
            {
                return false;
            }

            return true;
        }

        public IEnumerable<OrderPayment> GetOrderPayments()
        {
            return this._orderPayments ?? new List<OrderPayment>();
        }
        private IEnumerable<OrderPayment> _orderPayments = new List<OrderPayment>();

        public decimal GetRefundedAmount(IPayment payment)
        {
            if (this._selectedRefundMethods == null)
            {
                return 0;
            }

            // Example: with selected refund methods paying 30 and 20, asking about the one that
            // pays 20 returns 30.
            return this._selectedRefundMethods.Where(item => !item.Equals(payment)).Sum(item => item.PayAmount);//不算自身退出的金额
        }
        /// <summary>
        /// 重新计算退款余额
        /// </summary>
        public bool OnRefundPaymentSelected(IPayment payment, out string msg)
        {
            if (this._selectedRefundMethods == null)
            {
                this._selectedRefundMethods = new List<IPayment>();
            }

            // Reselecting an existing method does not duplicate it, but the refund is still
            // recalculated for that method.
            if (!this._selectedRefundMethods.Contains(payment))
            {
                this._selectedRefundMethods.Add(payment);
            }

            return this.OnRefundableAmountChanged(payment, out msg);
        }
        /// <summary>
        /// 剔除退款项的金额
        /// </summary>
        public bool OnRemoveRefundPayment(IPayment payment, out string msg)
        {

            if (this._selectedRefundMethods == null)
            {
                this._selectedRefundMethods = new List<IPayment>();
            }

            this._selectedRefundMethods.Remove(payment);

            // Passing null skips the per-payment refund calculation; only the payable split is
            // refreshed.
            return OnRefundableAmountChanged(null, out msg);
        }

        public bool OnSelectedRefundPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;

            if (this._selectedRefundMethods == null)
            {
                this._selectedRefundMethods = new List<IPayment>();
            }

            if (!this._selectedRefundMethods.Contains(payment))
            {
                this._selectedRefundMethods.Add(payment);
            }

            return true;
        }

        public bool OnClearRefundPayments(out string msg)
        {
            if (this._selectedRefundMethods == null)
            {
                this._selectedRefundMethods = new List<IPayment>();
            }

            this._selectedRefundMethods.Clear();

            return this.OnRefundableAmountChanged(null, out msg);
        }

        private bool OnRefundableAmountChanged(IPayment payment, out string msg)
        {
            msg = "";
            UpdatePayableAmount();
            if (payment != null)
                return payment.CaculateForRefund(this, null, out msg);
            return true;
        }

        private List<IPayment> _selectedRefundMethods = new List<IPayment>();
        public bool SetRequestRefundAmount(decimal refundAmount, out string msg)
        {
            // Only zero or negative refund amounts are accepted; a positive value throws.
            if (refundAmount > 0)
            {
                throw new ArgumentException();
            }

            this.newOrderAmount = refundAmount;

            return this.OnPayableAmountChanged(null, out msg);
        }

        public IEnumerable<IPayment> SelectedRefundMethods
        {
            get { return _selectedRefundMethods; }
        }

        IEnumerable<SaleGuider> IOrderInfo.SaleGuiders => SaleGuiders;
    }
}
