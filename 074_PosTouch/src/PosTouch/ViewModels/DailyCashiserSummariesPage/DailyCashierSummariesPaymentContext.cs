/*
 * Payment calculation context for settling a daily cashier summary order. Members, prepaid cards,
 * shopping cards, coupons, points, whole-order discount, reduction and price change are each
 * refused with a localized message, so the payable amount is just the order's OrderAmount.
 * Payments added through OnSelectedPaymentsChanged collect in SelectedPayments. OnCompletedBefore
 * or OrderConfirmation then expands them into TicketPayment rows and writes these and the remark
 * back onto the wrapped order, which GetOrder exposes to callers.
 */
using log4net;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.DailyCashiserSummariesPage
{
    public class DailyCashierSummariesPaymentContext : PaymentCaculateContext
    {
        /// <summary>
        /// The wrapped order is not null-checked; a null order makes OrderUId, GetOrderSN,
        /// GetOriginalAmount and the payable amount update throw.
        /// </summary>
        private DailyCashierSummariesOrder order;

        public DailyCashierSummariesPaymentContext(DailyCashierSummariesOrder order)
            : base()
        {
            this.order = order;
        }

        public override string ContextTypeName => "DailyCashierSummariesPaymentContext";

        public override long OrderUId => order.OrderUid;

        public override string GetOrderSN()
        {
            return order.OrderSN;
        }

        /// <summary>
        /// Zero fits the refusal of every coupon operation below.
        /// </summary>
        public override int UseCouponCount => 0;

        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "日结缴费不允许使用会员".Localize();
            return false;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "日结缴费不允许使用会员".Localize();
            return false;
        }

        public override bool GetCanUsePrepaidCard(
            IPayment payment,
            IEnumerable<PrepaidCardDto> selectedPrepaidCards,
            out IEnumerable<PrepaidCardCost> prepaidCardCosts,
            out string msg)
        {
            msg = "日结缴费不允许使用预付卡".Localize();
            prepaidCardCosts = null;
            return false;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = "日结缴费不允许使用购物卡".Localize();
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = "日结缴费不支持使用整单立减".Localize();
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = "日结缴费不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = "日结缴费不支持使用整单折扣".Localize();
            deductionAmount = default;
            return false;
        }

        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            msg = "日结缴费不支持使用整单改价".Localize();
            return false;
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = "日结缴费不支持使用优惠券".Localize();
            usedCouponDiscountMoney = default;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = "日结缴费不支持使用积分".Localize();
            usePointAmount = default;
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = "日结缴费不支持使用购物卡".Localize();
            return false;
        }

        /// <summary>
        /// No point exchange is possible: the result is 0 and usedPoint is left as passed in.
        /// </summary>
        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            return 0;
        }

        /// <summary>
        /// Both bounds are 0, so no range of points can be offered.
        /// </summary>
        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            maxValue = default;
            minValue = default;
        }

        public override decimal GetPassProductAmount()
        {
            var amount = 0M;
            return amount;
        }

        internal DailyCashierSummariesOrder GetOrder()
        {
            return order;
        }

        public override decimal GetOriginalAmount()
        {
            return order.OrderAmount;
        }

        public override bool InitOrderInfo(out string msg)
        {
#pragma warning disable CS0618 // 类型或成员已过时
            return this.OnPayableAmountChanged(default, out msg);
#pragma warning restore CS0618 // 类型或成员已过时
        }

        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            // Clearing resets the requested amount and creates the list if needed, so Clear never
            // runs on null; then the payable amount is recomputed.
            this.RequestPayAmount = 0;
            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }

            this.SelectedPayments.Clear();
#pragma warning disable CS0618 // 类型或成员已过时
            return this.OnPayableAmountChanged(default, out msg);
#pragma warning restore CS0618 // 类型或成员已过时
        }

        /// <summary>
        /// The payable amount ignores selected payments and always equals the order amount; an
        /// order of 128.50 stays payable at 128.50 whatever is chosen. Subclasses may override
        /// this.
        /// </summary>
        protected virtual decimal UpdatePayableAmount()
        {
            var amount = this.order.OrderAmount;
            PayableAmount = amount;
            return amount;
        }

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;

            // The payment argument is not used; every change just re-reads the order amount.
            UpdatePayableAmount();

            return true;
        }

        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            // One IPayment may produce several TicketPayment rows; they are flattened in selection
            // order.
            foreach (IPayment item in this.SelectedPayments)
            {
                var itemPayments = item.BuildTicketPayments();
                ticketPayments.AddRange(itemPayments);
            }
            return ticketPayments;
        }

        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                // Any exception while building payments or the remark becomes a localized failure
                // message plus the exception text, and false is returned.
                UpdateOrderInfo();
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = "单据更新失败！".Localize() + ex.Message;
                return false;
            }
        }

        private void UpdateOrderInfo()
        {
            // Paymemts is replaced rather than appended, so calling OnCompletedBefore and then
            // OrderConfirmation does not duplicate rows; if GetRemark throws, Paymemts has already
            // been replaced.
            var list = BuildTicketPayments();
            this.order.Paymemts = list;
            this.order.Remark = GetRemark();
        }

        public override bool OrderConfirmation(out string msg)
        {
            try
            {
                // Same update as OnCompletedBefore, differing only in the failure message.
                UpdateOrderInfo();
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = "单据保存失败！".Localize() + ex.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            // Selecting a payment only recomputes the payable amount; adding it to
            // SelectedPayments happens in OnSelectedPaymentsChanged.
            return this.OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }

            // List.Remove drops the first matching entry and does nothing if the payment is
            // absent.
            this.SelectedPayments.Remove(payment);
#pragma warning disable CS0618 // 类型或成员已过时
            return this.OnPayableAmountChanged(default, out msg);
#pragma warning restore CS0618 // 类型或成员已过时
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0;
            if (this.SelectedPayments == null)
            {
                this.SelectedPayments = new List<IPayment>();
            }

            // The Contains check keeps a payment from being listed twice; unlike the removal and
            // clear handlers, this path does not recompute the payable amount.
            if (!this.SelectedPayments.Contains(payment))
            {
                this.SelectedPayments.Add(payment);
            }

            return true;
        }
    }
}
