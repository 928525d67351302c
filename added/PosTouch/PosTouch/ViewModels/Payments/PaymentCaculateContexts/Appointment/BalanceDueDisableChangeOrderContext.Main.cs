/*
 * Drives payment of a booking's remaining balance while the order stays fixed. All amounts come
 * from UpdatePayableAmount: the order amount is the cart total and the payable amount is that
 * total less Deposit. Selecting, removing or clearing payments reruns it and lets the given
 * payment recalculate. Any change to coupons, discount, requested amount, points or customer
 * returns false with one refusal message. Completion runs in order: OnCompletedBefore builds the
 * ticket payments, then OnCompleted writes them onto the stored ticket for OrderUId and submits
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;

    /// <summary>
    /// The payment of a booking's balance whose order may not be changed (the other half of 074
    /// BalanceDueDisableChangeOrderContext.cs, which sets the cart, customer, deposit, coupons and
    /// remark): the amount due is the cart's total less the deposit; coupons, order discounts, another
    /// amount, points and another customer are refused, only the payments are chosen. On completion the
    /// booking's ticket (or a new one) is saved complete with the payments and submitted.
    /// </summary>
    public partial class BalanceDueDisableChangeOrderContext
    {
        /// <summary>
        /// Localized message returned by every refused change.
        /// </summary>
        private static string Refused => "预约单不允许修改订单！".Localize();

        /// <summary>
        /// Counts SelectedCoupons, which this class never changes; null counts as 0.
        /// </summary>
        public override int UseCouponCount => SelectedCoupons?.Count() ?? 0;

        public override string GetOrderSN()
        {
            // When the cart points to a booking ticket that already has an SN, that SN is reused,
            // so the payment keeps the booking's number.
            var ticket = shoppingcart.AppointmentTicketUId > 0
                ? ObjectsContainer.GetObject<ITicketRepository>(false).GetByTicketUid(shoppingcart.AppointmentTicketUId)
                : null;
            if (ticket != null && !string.IsNullOrEmpty(ticket.Sn))
            {
                return ticket.Sn;
            }
            // Otherwise a new SN is made on the first call and cached in orderSN, so later calls
            // return the same number.
            return orderSN ?? (orderSN = GlobalProperty.NewSN);
        }

        private string orderSN;

        /// <summary>
        /// Built by OnCompletedBefore and read by OnCompleted; null means the payments are not
        /// built yet.
        /// </summary>
        private List<TicketPayment> ticketPayments;

        public override decimal GetOriginalAmount() => shoppingcart.OriginalTotalAmount;

        public override decimal GetPassProductAmount() => 0m;

        private void UpdatePayableAmount()
        {
            OrderAmount = shoppingcart.TotalAmount;
            // For example, a cart total of 300 with a deposit of 100 leaves 200 payable.
            PayableAmount = shoppingcart.TotalAmount - Deposit;
        }

        public override bool InitOrderInfo(out string msg)
        {
            msg = string.Empty;
            // Coupons chosen earlier are carried over as used, unchanged.
            UsedCoupons = SelectedCoupons;
            UpdatePayableAmount();
            return true;
        }

        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            // A customer with the same UId is accepted. Null on both sides counts as UId 0 and
            // also matches; any other customer is refused.
            if ((customer?.UId ?? 0) == (Customer?.UId ?? 0))
            {
                return true;
            }
            msg = Refused;
            return false;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            return ChangeCustomer(customer, needRunPromotion, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            // Hands back the coupon discount already in place, so callers see no change.
            usedCouponDiscountMoney = UsedCouponDiscountMoney;
            msg = Refused;
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = new List<UnusedCoupon>();
            msg = string.Empty;
            return true;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            deductionAmount = 0m;
            msg = Refused;
            return false;
        }

        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            msg = Refused;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            point = 0m;
            usePointAmount = 0m;
            msg = Refused;
            return false;
        }

        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            usedPoint = 0m;
            return 0m;
        }

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            maxValue = 0m;
            minValue = 0m;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = string.Empty;
            // Cards are filled in order from what remains after GetPaidAmount(payment). With 200
            // payable and 50 paid, rest is 150, so cards holding 100 and 80 give 100 and then 50.
            decimal rest = PayableAmount - GetPaidAmount(payment);
            var costs = new List<ShoppingCardCost>();
            foreach (var card in shoppingCardCosts ?? Enumerable.Empty<ShoppingCardDto>())
            {
                // Clamping rest at zero gives 0 to any card after the balance is covered, and no
                // card gives more than its balance. UseAmount is also written back onto the
                // caller's card objects.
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
            // The full selection is stored, while cards with a 0 share are left out of
            // UsedShoppingCards below.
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
            // Same split as for shopping cards: each card in order gives the lesser of its balance
            // and what remains.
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

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // Recomputes the payable amount first, so the payment calculates against the current
            // cart and deposit.
            UpdatePayableAmount();
            if (payment != null)
            {
                return payment.Caculate(this, out msg);
            }
            return true;
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            // A payment already in the list is not added again.
            if (payment != null && !SelectedPayments.Contains(payment))
            {
                SelectedPayments.Add(payment);
            }
            return OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // Unlike OnPaymentSelected, this only resets the requested amount and adds the
            // payment, with no recalculation.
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
            // Amounts are recalculated with no payment, so no payment is asked to recalculate.
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            RequestPayAmount = 0;
            SelectedPayments.Clear();
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OrderConfirmation(out string msg)
        {
            // Goes straight to PayConfirmation with no order check, since the order cannot change
            // here.
            return PayConfirmation(out msg);
        }

        /// <summary>The ticket's payments: what each selected payment books.</summary>
        public override bool OnCompletedBefore(out string msg)
        {
            msg = string.Empty;
            try
            {
                // Any exception while building the payments becomes the returned message instead
                // of escaping.
                ticketPayments = SelectedPayments.SelectMany(o => o.BuildTicketPayments()).ToList();
                // Every payment is tied to this order's UId.
                ticketPayments.ForEach(o => o.TicketUId = OrderUId);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Saves the booking's ticket complete with the payments (its lines stay those of the booking)
        /// and submits it.
        /// </summary>
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            // OnCompletedBefore runs here only when its payments were not built yet, so a caller
            // may skip calling it.
            if (ticketPayments == null && !OnCompletedBefore(out msg))
            {
                return false;
            }
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            // The ticket must already exist under OrderUId; without it completion fails and
            // nothing is created.
            var ticket = ticketRepository.GetByTicketUid(OrderUId);
            if (ticket == null)
            {
                msg = "未找到预约单的订单！".Localize();
                return false;
            }
            // Change, card costs and remark are set on the loaded ticket before it is saved.
            ticket.ChangeMoney = ChangeAmount;
            ticket.ShoppingCardCostList = UsedShoppingCards?.ToList();
            ticket.PrepaidCardCosts = UsedPrepaidCards?.ToList();
            ticket.Remark = GetRemarkWithAdditionalRemark();
            // The ticket's stored lines are saved back as they are; when there are none, an empty
            // list is used.
            var items = ticketRepository.GetTicketItemByTicketId(ticket.UId)?.ToList() ?? new List<TicketItem>();
            if (!ticketRepository.UpdateTicketIsComplete(ticket, ticket.Remark, 1, ticketPayments, items))
            {
                msg = "保存订单失败！".Localize();
                return false;
            }
            // The submit result is the completion result; if the submit fails, the ticket stays
            // saved from the update above.
            return ObjectsContainer.GetObject<ITicketServices>(false).SubmitTicket_new(new List<Ticket> { ticket }, out msg);
        }
    }
}
