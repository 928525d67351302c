/*
 * Fits a deposit order into the PaymentCaculateContext payment flow. Coupons, points, shopping
 * cards, whole-order discounts and reductions are refused, each with a localized message that
 * starts with the title. Prepaid cards and ordinary payments are accepted. PayableAmount is the
 * requested override amount when one is set, and the order amount otherwise.
 * OnPayableAmountChanged recomputes it after every selection change. Selected payments build up in
 * SelectedPayments. OnCompletedBefore or OrderConfirmation then flattens them into TicketPayment
 * records and writes them, with the remark, back onto the wrapped order.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.DepositModule.Payments
{
    public class DepositPayment : PaymentCaculateContext
    {
        private DepositOrder order;

        private string title;
        /// <summary>
        /// The base OrderAmount is copied once here, so later edits to order.OrderAmount do not
        /// reach it. GetOriginalAmount and UpdatePayableAmount read the order directly, though.
        /// </summary>
        public DepositPayment(DepositOrder order)
        {
            this.order = order;
            this.OrderAmount = this.order.OrderAmount;
            // The localized prefix that every refusal and failure message in this class starts
            // with.
            title = LocalizeExtensions.Localize("订金充值");
        }

        public PaymentEntrance paymentEntrance { get; set; }

        /// <summary>
        /// Called with the payment just added in OnPaymentSelected. In OnRemovePayment it is called
        /// with the first payment still selected, or null when none remain.
        /// </summary>
        public Func<IPayment, bool> OnSelectPaymentsChange { get; set; }

        public override long OrderUId { get { return order.OrderUid; } }

        public override string GetOrderSN()
        {
            return order.OrderSN;
        }

        public override int UseCouponCount => 0;

        /// <summary>
        /// A deposit has no promotions tied to a customer, so a change of customer always succeeds
        /// and touches nothing.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion,
            out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts,
            out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = title + LocalizeExtensions.Localize("不允许使用购物卡");
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = title + LocalizeExtensions.Localize("不支持使用整单立减");
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = title + LocalizeExtensions.Localize("不支持使用优惠券");
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = title + LocalizeExtensions.Localize("不支持使用整单折扣");
            deductionAmount = 0;
            return false;
        }

        /// <summary>
        /// The amount is kept in two places. newOrderAmount is the one UpdatePayableAmount reads.
        /// For an order of 100, passing 80 makes PayableAmount 80, and passing null brings it back
        /// to 100.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            RequestOrderAmount = amount;
            this.newOrderAmount = amount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney,
            out string msg)
        {
            msg = title+LocalizeExtensions.Localize("不支持使用优惠券");
            usedCouponDiscountMoney = 0;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = title + LocalizeExtensions.Localize("不支持使用积分");
            usePointAmount = 0;
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts,
            out string msg)
        {
            msg = title + LocalizeExtensions.Localize("不支持使用购物卡");
            return false;
        }

        /// <summary>
        /// Points cannot be exchanged, so the result is 0 and usedPoint is returned unchanged.
        /// </summary>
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
            return 0;
        }

        internal DepositOrder GetOrder()
        {
            return order;
        }

        public override decimal GetOriginalAmount()
        {
            return order.OrderAmount;
        }

        /// <summary>
        /// Only sets PayableAmount. There is no payment to recalculate yet.
        /// </summary>
        public override bool InitOrderInfo(out string msg)
        {
            return OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// RequestPayAmount is reset and the list emptied before the recalculation, so no earlier
        /// payment leaves an amount behind. A null list is created first so that Clear cannot
        /// throw.
        /// </summary>
        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            RequestPayAmount = 0;

            if (SelectedPayments == null)
            { 
               SelectedPayments = new List<IPayment>();
            }
            SelectedPayments.Clear();

            return OnPayableAmountChanged(null, out msg);
        }

        decimal? newOrderAmount = null;
        /// <summary>
        /// The starting value 0 is always overwritten. The override wins when it is non-null, and
        /// the order amount is used otherwise.
        /// </summary>
        protected virtual decimal UpdatePayableAmount()
        {
            decimal result = 0;
            var batch = newOrderAmount;
            result = batch ?? this.order.OrderAmount;

            PayableAmount = result;
            return result;
        }

        /// <summary>
        /// PayableAmount is refreshed first so that the payment's Caculate sees the current figure.
        /// With a null payment the call always returns true and msg stays empty.
        /// </summary>
        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            var payableAmount = UpdatePayableAmount();

            if (payment != null)
            {
                return payment.Caculate(this, out msg);
            }
            return true;
        }

        /// <summary>
        /// Each selected payment may give several ticket payments, and all of them are concatenated
        /// in selection order. SelectedPayments must not be null when this runs.
        /// </summary>
        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            foreach (var item in SelectedPayments)
            {
                ticketPayments.AddRange(item.BuildTicketPayments());
            }

            return ticketPayments;
        }

       
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            return false;
        }

        /// <summary>
        /// Any exception from building the order info is caught and turned into a failure message
        /// made from the title and the exception text.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                UpdateOrderInfo();
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = title + LocalizeExtensions.Localize("失败！")+ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Both the payment list and the remark are replaced, not merged. Calling it twice
        /// therefore gives the same result as calling it once.
        /// </summary>
        private void UpdateOrderInfo()
        {
            var TicketPayments = BuildTicketPayments();
            order.Paymemts = TicketPayments;
            order.Remark = GetRemark();
        }

        /// <summary>
        /// Runs the same update and error handling as OnCompletedBefore.
        /// </summary>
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
                msg = title + LocalizeExtensions.Localize("失败！") + ex.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {

            // Payment code 48 is refused while nothing is payable. Any other payment, including a
            // null one, goes through even at zero.
            if (PayableAmount == 0 && payment != null && payment.GetPaymentCode() == 48)
            {
                msg = LocalizeExtensions.Localize("充值金额不能为零！");
                return false;
            }


            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }

            // There is no duplicate check here, unlike OnSelectedPaymentsChanged, so the same
            // payment selected twice appears twice.
            this.SelectedPayments.Add(payment);

            OnSelectPaymentsChange?.Invoke(payment);

            return this.OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            this.SelectedPayments.Remove(payment);

            // The FirstOrDefault call runs after the removal, so listeners get the first payment
            // that remains, or null when the list is empty.
            OnSelectPaymentsChange?.Invoke(this.SelectedPayments?.FirstOrDefault());

            return this.OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Adds the payment only if it is not already in the list. It does not recalculate
        /// PayableAmount or raise OnSelectPaymentsChange.
        /// </summary>
        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }

            if (!SelectedPayments.Contains(payment))
            {
                SelectedPayments.Add(payment);
            }
            return true;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;

            // What the prepaid cards may cover is the payable amount minus what has already been
            // paid, as GetPaidAmount reports it for this payment.
            var payable = this.PayableAmount- this.GetPaidAmount(payment);

            var cards = new List<PrepaidCardCost>();
            foreach (var card in selectedPrepaidCards)
            {
                // 充值账户卡按填写金额
                if (card.UseAmount > 0 && card.UseAmount <= payable)
                {
                    // A typed amount at or above the balance is cut down to the balance. For
                    // example, with 100 remaining, a balance of 30 and 50 typed, the card uses 30
                    // and 70 remains.
                    if (card.UseAmount >= card.Balance)
                    {
                        card.UseAmount = card.Balance;
                        payable -= card.Balance;
                    }
                    else
                    {
                        payable -= card.UseAmount;
                    }
                }
                else if (payable >= card.Balance)
                {
                    card.UseAmount = card.Balance;
                    payable -= card.Balance;
                }
                else
                {
                    // For example, with 30 remaining and a card balance of 80, the card uses 30
                    // and nothing remains. Any later card is then set to 0.
                    card.UseAmount = payable;
                    payable -= payable;
                }
                // The incoming card DTOs have had UseAmount rewritten above. Each cost gets a
                // fresh id and is tied to this order's OrderUId.
                cards.Add(new PrepaidCardCost
                {
                    amount = card.UseAmount,
                    CanUseAmount = card.Balance,
                    id = UIdGenerator.CreateNew(),
                    ticketUid = this.OrderUId,
                    prepaidCardUid = card.UId,
                    balance = card.Balance,
                    CardNo = card.CardNumber
                });
            }
            prepaidCardCosts = cards;
            return true;
        }
    }
}
