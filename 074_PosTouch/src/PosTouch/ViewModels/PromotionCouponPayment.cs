/*
 * Runs the payment step for a gift-coupon sale (礼券销售) on top of PaymentCaculateContext, wrapping a
 * PromotionCouponOrder. The payable amount is the order amount unless SetRequestOrderAmount
 * supplied an override. It is recomputed when payments are cleared, selected or removed. Prepaid
 * cards are allocated against the unpaid balance, while shopping cards, coupons, points,
 * whole-order discount and reduction are rejected with a localized message. Confirmation copies
 * the ticket payments built by the selected payments, plus the remark, back onto the wrapped
 * order, which GetOrder exposes.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// Plain data holder for the sale; the payment context reads OrderUid, OrderSN and OrderAmount
    /// and writes Paymemts and Remark back.
    /// </summary>
    public class PromotionCouponOrder
    {
        public long OrderUid { set; get; }
        public string OrderSN { set; get; }
        public decimal OrderAmount { set; get; }
        public DateTime CreateTime { set; get; }
        public string Remark { set; get; }
        public IEnumerable<TicketPayment> Paymemts { set; get; }
    }

    //礼券支付
    public class PromotionCouponPayment : PaymentCaculateContext
    {
        PromotionCouponOrder order;
        /// <summary>
        /// Null means no override, so UpdatePayableAmount falls back to order.OrderAmount.
        /// </summary>
        decimal? newOrderAmount = null; //订单新的应收金额
 
        /// <summary>
        /// The order is dereferenced at once, so it must not be null; the base OrderAmount is
        /// seeded from it.
        /// </summary>
        public PromotionCouponPayment(PromotionCouponOrder order)
        {
            this.order = order;
            OrderAmount = this.order.OrderAmount;
        }
 
        public override string ContextTypeName
        {
            get { return "PromotionCouponPayment"; }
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
            get { return 0; }
        }

        /// <summary>
        /// Only stores the customer; no promotion runs whatever needRunPromotion says, and the call
        /// always succeeds.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "";
            this.Customer = customer;
            return true;
        }

        /// <summary>
        /// Accepts the change without touching the customer or any payment.
        /// </summary>
        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "";
            return true;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
    
            // Unpaid amount still to be covered, reduced as each card is allocated.
            decimal balance = PayableAmount - GetPaidAmount(payment);
            var list = new List<PrepaidCardCost>();
            if (selectedPrepaidCards != null && selectedPrepaidCards.Any())
            {
                foreach (var prepaidCard in selectedPrepaidCards)
                {
                    // A requested amount is kept when it is positive and within the unpaid amount,
                    // capped at the card balance; otherwise the card takes the smaller of its
                    // balance and the unpaid amount. Example: payable 100 with nothing paid; card
                    // A (balance 30, asking 50) gets 30, leaving 70; card B (balance 200, asking
                    // 0) gets 70, leaving 0; any later card gets 0.
                    if (prepaidCard.UseAmount > decimal.Zero && prepaidCard.UseAmount <= balance)
                    {
                        if (prepaidCard.UseAmount >= prepaidCard.Balance)
                        {
                            // UseAmount is written back onto the selected card object, so the
                            // caller sees the allocated amounts.
                            prepaidCard.UseAmount = prepaidCard.Balance;
                            balance -= prepaidCard.Balance;
                        }
                        else
                        {
                            balance -= prepaidCard.UseAmount;
                        }
                    }
                    else
                    {
                        if (balance >= prepaidCard.Balance)
                        {
                            prepaidCard.UseAmount = prepaidCard.Balance;
                            balance -= prepaidCard.Balance;
                        }
                        else
                        {
                            prepaidCard.UseAmount = balance;
                            balance -= balance;
                        }
                    }
                    // An entry is added for every selected card, even one allocated 0, and each is
                    // tied to this order's uid.
                    list.Add(new PrepaidCardCost()
                    {
                        amount = prepaidCard.UseAmount,
                        CanUseAmount = prepaidCard.Balance,
                        id = UIdGenerator.CreateNew(),
                        ticketUid = this.OrderUId,
                        prepaidCardUid = prepaidCard.UId,
                        balance = prepaidCard.Balance,
                        CardNo = prepaidCard.CardNumber,
                    });
                }
            }
            prepaidCardCosts = list;
            return true;
        }
 
        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            // Shopping cards are refused with a null result; SetUseShoppingcard below refuses them
            // too.
            msg = "礼券销售不允许使用购物卡".Localize();
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = "礼券销售不支持使用整单立减".Localize();
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = "礼券销售不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = "礼券销售不支持使用整单折扣".Localize();
            deductionAmount = default(decimal);
            return false;
        }

        /// <summary>
        /// Also records the override for UpdatePayableAmount, and passing null restores the order
        /// amount. The result and msg come from the recalculation.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            RequestOrderAmount = amount;
            newOrderAmount = amount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = "礼券销售不支持使用优惠券".Localize();
            usedCouponDiscountMoney = default(decimal);
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = "礼券销售不支持使用积分".Localize();
            usePointAmount = default(decimal);
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = "礼券销售不支持使用购物卡".Localize();
            return false;
        }

 

        /// <summary>
        /// Points cannot be used in this sale, so the exchange value and the point limits below are
        /// zero.
        /// </summary>
        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            return decimal.Zero;
        }

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            maxValue = default(decimal);
            minValue = default(decimal);
        }

        public override decimal GetPassProductAmount()
        {
            return decimal.Zero;
        }

        /// <summary>
        /// Returns the same instance that UpdateOrderInfo fills, so the caller sees Paymemts and
        /// Remark after confirmation.
        /// </summary>
        internal PromotionCouponOrder GetOrder()
        {
            return this.order;
        }

        /// <summary>
        /// Always the wrapped order amount, even when an override has changed the payable amount.
        /// </summary>
        public override decimal GetOriginalAmount()
        {
            return this.order.OrderAmount;
        }
 
        public override bool InitOrderInfo(out string msg)
        {
            return OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Resets the requested pay amount, empties the selected payments (creating the list if it
        /// is null) and recomputes the payable amount.
        /// </summary>
        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = decimal.Zero; 
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            this.SelectedPayments.Clear();
            return OnPayableAmountChanged(null, out msg);
        }

        //应收总金额已经改变。用于支付方式不能使用时，需要重新计算
        protected virtual decimal UpdatePayableAmount()
        {
            // Example: order amount 100 with SetRequestOrderAmount(80) gives 80; after
            // SetRequestOrderAmount(null) it is 100 again.
            decimal payableAmount = newOrderAmount ?? this.order.OrderAmount;
            this.PayableAmount = payableAmount;

            return payableAmount;
        }

        /// <summary>
        /// Ignores the payment argument and always succeeds; it only recomputes the payable amount.
        /// </summary>
        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();
           
            return true;
        }

        private List<TicketPayment> BuildTicketPayments()
        {
            var ticketPayments = new List<TicketPayment>();
            // Each selected payment contributes its own ticket payments. An exception thrown here
            // reaches the try blocks in OnCompletedBefore and OrderConfirmation and becomes a
            // failure message.
            foreach (var sp in this.SelectedPayments)
            {
                ticketPayments.AddRange(sp.BuildTicketPayments());
            }
            return ticketPayments;
        }
        
        /// <summary>
        /// Always returns false with an empty message.
        /// </summary>
        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            return false;
        }
 
        /// <summary>
        /// Does the same work as OrderConfirmation; Paymemts is replaced rather than appended, so
        /// calling both gives the same result as calling one.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        { 
            try
            {
                UpdateOrderInfo();
                msg = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                msg = "礼券销售失败！".Localize() + e.Message;
                return false;
            }
        }

        private void UpdateOrderInfo()
        {
            var ticketPayments = BuildTicketPayments();
            this.order.Paymemts = ticketPayments;
            this.order.Remark = this.GetRemark();
        }

        public override bool OrderConfirmation(out string msg)
        {
            try
            {
                UpdateOrderInfo();
                msg = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                msg = "礼券销售失败！".Localize() + e.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            return OnPayableAmountChanged(payment, out msg);
        }

        /// <summary>
        /// Removing a payment that is not in the list leaves the list unchanged; the payable amount
        /// is recomputed either way.
        /// </summary>
        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = decimal.Zero;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            SelectedPayments.Remove(payment);
            return OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// Adds the payment once and ignores a duplicate; unlike OnRemovePayment, it does not
        /// recompute the payable amount.
        /// </summary>
        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = decimal.Zero;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            if (!SelectedPayments.Contains(payment)) SelectedPayments.Add(payment);
            return true;
        }
    }
}
