/*
 * Adapts the shared payment flow to a booking deposit. The amount to pay is a single Deposit
 * value, which the cashier may override, and every recalculation hook copies it into PayableAmount
 * and OrderAmount. Hooks for coupons, points, shopping cards, order discounts and reductions
 * refuse with a message made from the localized title. Only payment selection, prepaid cards and
 * the remark change anything. The booking itself is touched only in OnCompletedBefore, which
 * copies the remark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.AppointmentModule
{
    /// <summary>
    /// The payment of a booking's deposit (AppointmentViewController.GotoCashierDeposit raises the
    /// payment request with it; held in no part, written from that caller and the member's recharge
    /// payment): the deposit is the booking's prepay amount (else its whole amount) and is paid by the
    /// booking's customer; coupons, points, shopping cards and order discounts do not apply.
    /// </summary>
    public class AppointmentDepositPaymentCaculateContext : PaymentCaculateContext
    {
        private readonly AppointmentModel appointment;
        private decimal? requestAmount;

        public AppointmentDepositPaymentCaculateContext(AppointmentModel appointment, Customer customer)
        {
            this.appointment = appointment;
            Customer = customer;
            // The deposit falls back from prepayAount to appointAmount to zero. OrderAmount starts
            // equal to it, while PayableAmount is set only when InitOrderInfo or another hook runs
            // OnPayableAmountChanged.
            Deposit = appointment.prepayAount ?? appointment.appointAmount ?? 0m;
            OrderAmount = Deposit;
            SelectedPayments = new List<IPayment>();
            DefaultSelectPayment = 1;
        }

        private static string Title => "预约定金".Localize();

        public override string ContextTypeName => "AppointmentDepositPayment";

        public override long OrderUId => appointment.uid ?? 0;

        public override int UseCouponCount => 0;

        /// <summary>
        /// The booking's own number is used when set, else the system number.
        /// </summary>
        public override string GetOrderSN() => appointment.appointmentNo ?? appointment.sysAppointmentNo;

        public override decimal GetOriginalAmount() => Deposit;

        public override decimal GetPassProductAmount() => 0m;

        /// <summary>
        /// Always succeeds and only swaps the customer; with no promotions, needRunPromotion has
        /// nothing to run.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            Customer = customer;
            return true;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            return ChangeCustomer(customer, needRunPromotion, out msg);
        }

        /// <summary>
        /// Like the other unsupported hooks below, it returns false with a reason in msg and zeroes
        /// or nulls its out values, so the caller sees nothing applied.
        /// </summary>
        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            canUseShoppingCardCosts = null;
            msg = Title + "不允许使用购物卡".Localize();
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = Title + "不支持使用购物卡".Localize();
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = Title + "不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            usedCouponDiscountMoney = 0;
            msg = Title + "不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            deductionAmount = 0;
            msg = Title + "不支持使用整单折扣".Localize();
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = Title + "不支持使用整单立减".Localize();
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            usePointAmount = 0;
            msg = Title + "不支持使用积分".Localize();
            return false;
        }

        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint) => 0m;

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            maxValue = 0;
            minValue = 0;
        }

        /// <summary>
        /// The cashier may ask for another deposit amount.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            // The request is stored twice: in the base property for the shared flow, and privately
            // so that OnPayableAmountChanged can reapply it on each recalculation.
            RequestOrderAmount = amount;
            requestAmount = amount;
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool InitOrderInfo(out string msg) => OnPayableAmountChanged(null, out msg);

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // A requested amount replaces the deposit. A null request keeps whatever Deposit
            // already holds, including an earlier requested amount. All three amounts always end
            // up equal.
            Deposit = requestAmount ?? Deposit;
            PayableAmount = Deposit;
            OrderAmount = Deposit;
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

        /// <summary>
        /// Unlike OnPaymentSelected, it adds the payment without recalculating the amounts and only
        /// resets RequestPayAmount.
        /// </summary>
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

        /// <summary>
        /// Removing or clearing payments resets the requested pay amount and recalculates, so
        /// PayableAmount returns to the deposit.
        /// </summary>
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

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
            // The unpaid rest is shared out over the cards in the given order, each taking up to
            // its balance. For example, payable 100 with 30 already paid and balances 50 and 40
            // gives 50 and 20; any later card gets 0. Each card's UseAmount is also set as a side
            // effect.
            decimal rest = PayableAmount - GetPaidAmount(payment);
            var costs = new List<PrepaidCardCost>();
            foreach (var card in selectedPrepaidCards)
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

        public override bool OnCompletedBefore(out string msg)
        {
            msg = string.Empty;
            // A non-empty remark from the payment replaces the booking's remarks; an empty one
            // keeps them.
            appointment.remarks = string.IsNullOrEmpty(GetRemark()) ? appointment.remarks : GetRemark();
            return true;
        }

        public override bool OrderConfirmation(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// The booking is saved by its page after the payment; nothing more is done here.
        /// </summary>
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            return true;
        }
    }
}
