/*
 * Handles recharging a charge order, where the amount is fixed. Every discount, requested-amount,
 * member, card, coupon and point hook refuses with a localized message, and PayableAmount is
 * always Order.OrderAmount. Selected payments are copied onto the order by OrderConfirmation or
 * OnCompletedBefore without any repository write. OnCompleted then sends one debt-recharge request
 * built from the first order payment, and saves the order for reporting only if the request
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch;
using PeltaLin.TicketChargeModule.Printer;
using PosTouch.Printer.PrintDataReader;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.TicketChargeModule.Models
{
    class ChargeOrderRechargePaymentContext : PaymentCaculateContext
    {
        public override string ContextTypeName
        {
            get { return "ChargeOrderRechargePaymentContext"; }
        }

        public ChargeOrder Order { get; private set; }

        /// <summary>
        /// The order is dereferenced at once, so a null order throws NullReferenceException. The
        /// base OrderAmount is copied only once.
        /// </summary>
        public ChargeOrderRechargePaymentContext(ChargeOrder order)
        {
            this.Order = order;
            this.OrderAmount = order.OrderAmount;
        }

        public override long OrderUId
        {
            get { return Order.OrderUid; }
        }

        public override string GetOrderSN()
        {
            return Order.OrderSN;
        }

        public override int UseCouponCount
        {
            get { return 0; }
        }

        /// <summary>
        /// This hook and the card, discount, coupon and point hooks below all return false. Their
        /// out values are left null or zero, and ref arguments are not changed.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "挂账充值不允许使用会员".Localize();
            return false;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "挂账充值不允许使用会员".Localize();
            return false;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = "挂账充值不允许使用预付卡".Localize();
            prepaidCardCosts = null;
            return false;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = "挂账充值不允许使用购物卡".Localize();
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = "挂账充值不支持使用整单立减".Localize();
            return false;
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = "挂账充值不支持使用优惠券".Localize();
            return false;
        }

        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = "挂账充值不支持使用整单折扣".Localize();
            deductionAmount = default(decimal);
            return false;
        }

        /// <summary>
        /// The recharge amount is fixed, so any requested amount is refused outright, including
        /// null, without being checked.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            msg = "挂账充值不能修改充值金额！".Localize();
            return false;
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = "挂账充值不支持使用优惠券".Localize();
            usedCouponDiscountMoney = default(decimal);
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = "挂账充值不支持使用积分".Localize();
            usePointAmount = default(decimal);
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = "挂账充值不支持使用购物卡".Localize();
            return false;
        }

        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            return 0.0m;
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
        #region IPaymentOrderHandler
        public override decimal GetOriginalAmount()
        {
            return Order.OriginalAmount;//已经不包含 不可整体优惠的金额
        }

        public override bool InitOrderInfo(out string msg)
        {
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0.0m;
            if (this.SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            this.SelectedPayments.Clear();
            return this.OnPayableAmountChanged(null, out msg);
        }

        protected virtual decimal UpdatePayableAmount()
        {
            // There is no reduction in this context, so the payable amount is always the full
            // order amount.
            var payableAmount = this.Order.OrderAmount;

            this.PayableAmount = payableAmount;
            return payableAmount;
        }

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();

            // When a payment is given, its own Caculate decides the result and supplies msg. With
            // a null payment, which is what the clear and remove handlers pass, the result is
            // always true.
            return payment == null || payment.Caculate(this, out msg);
        }

        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            foreach (var posParameterPayment in this.SelectedPayments)
            {
                ticketPayments.AddRange(posParameterPayment.BuildTicketPayments());
            }
            return ticketPayments;
        }

        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;
            if (this.Order == null)
                return false;
            // In this class Paymemts is only filled by UpdateOrderInfo. Unless the order already
            // carries payments, OrderConfirmation or OnCompletedBefore must run first, or the
            // method returns false with an empty msg.
            if (Order.Paymemts == null || Order.Paymemts.Count() == 0)
                return false;

            bool result = false;

            IChargeOrderServices chargeOrderService = ObjectsContainer.GetObject<IChargeOrderServices>(false);

            // Only the first payment is used. Its Amount is sent as the recharge amount, and the
            // current account's user id is sent as subjectUserId.
            var ticketPayment = Order.Paymemts.FirstOrDefault();

            string rechargeMsg = "";
            // The service writes rechargeMsg inside the lambda through the closure. LockForWPF
            // returns the lambda's result, and that result picks the branch below.
            if (WaitingWorkerThread.LockForWPF("正在进行挂账充值信息，请稍等。。。".Localize(), () =>
            {
                var model = new DebtRechargeRequestModel()
                {
                    subjectUid = Order.SubjectUid,
                    subjectUserId = SecurityContext.Account.UserId,
                    rechargePayMethod = ticketPayment.PayMethodName,
                    rechargePayMethodCode = ticketPayment.PayMethodCode ?? 0,
                    rechargeAmount = ticketPayment.Amount,
                    localOrderNo = ticketPayment.localOrderNo,
                    payDeviceResult = ticketPayment.PayDeviceResult.ToJson()
                };
                return chargeOrderService.DebtRecharge(model, out rechargeMsg);
            }, 0))
            {
                result = true;
                // The report copy is saved only after the service succeeds. On failure the service
                // message is returned in msg and nothing is saved.
                ObjectsContainer.GetObject<IChargeOrderRepository>(false).SaveRechargeForReport(Order);
            }
            else
            {
                msg = rechargeMsg;
                result = false;
            }
            return result;
        }

        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                // Only copies payments and remark onto the order. Neither this method nor
                // OrderConfirmation writes to the repository, so the order is stored only through
                // SaveRechargeForReport after a successful recharge.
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
            List<TicketPayment> ticketPayments = BuildTicketPayments();
            this.Order.Paymemts = ticketPayments;
            this.Order.Remark = this.GetRemark();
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
                msg = "单据保存失败！".Localize() + ex.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            // Unlike the remove and clear handlers, this passes the payment on, so its Caculate
            // runs and can reject the selection.
            return this.OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0.0m;
            if (this.SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            // Removing a payment that is not in the list changes nothing. Because null is passed
            // on, the result is always true.
            this.SelectedPayments.Remove(payment);
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0.0m;
            if (this.SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            // Duplicates are ignored, and nothing is recomputed or validated here.
            if (!this.SelectedPayments.Contains(payment))
                this.SelectedPayments.Add(payment);
            return true;
        }
        #endregion
    }
}
