/*
 * Adapts a daily cashier settlement order to the shared payment flow of PaymentCaculateContext.
 * The payable amount is always the order's OrderAmount. Every member, prepaid card, shopping card,
 * coupon, point, reduction, discount and price-change request is refused with a localized message
 * and false. Choosing, removing or clearing payments edits the base SelectedPayments list.
 * OrderConfirmation and OnCompletedBefore then copy the ticket payments of all selected payments,
 * plus the remark, onto the wrapped order, which GetOrder hands back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.checkout.service.promotion;
using PeltaLin;

namespace PosTouch.ViewModels.DailyCashiserSummariesPage
{
    /// <summary>
    /// 日结缴费
    /// </summary>
    public class DailyCashierSummariesPaymentContext : PaymentCaculateContext
    {
        /// <summary>
        /// This is the wrapped order. The context reads its number and amount and writes its
        /// payments and remark back into the same object, so the caller sees those changes.
        /// </summary>
        private DailyCashierSummariesOrder order;

        public DailyCashierSummariesPaymentContext(DailyCashierSummariesOrder order)
        {
            this.order = order;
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

        /// <summary>
        /// Fixed at zero, which matches the refusal of every coupon call below.
        /// </summary>
        public override int UseCouponCount
        {
            get { return 0; }
        }

        /// <summary>
        /// 修改会员信息
        /// </summary>
        /// <param name="customer">会员或者为NULL</param>
        /// <returns>是否修改成功</returns>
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
        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = "日结缴费不允许使用预付卡".Localize();
            // The out list is null rather than empty on this refusal.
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
            deductionAmount = 0;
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
            usedCouponDiscountMoney = 0;
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = "日结缴费不支持使用积分".Localize();
            usePointAmount = 0;
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = "日结缴费不支持使用购物卡".Localize();
            return false;
        }

        public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
        {
            // Returns zero and leaves usedPoint unchanged, so points never turn into money here.
            return 0;
        }

        public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
        {
            // Both bounds are zero, leaving no point amount that can be chosen.
            maxValue = 0;
            minValue = 0;
        }

        public override decimal GetPassProductAmount()
        {
            return 0;
        }

        public DailyCashierSummariesOrder GetOrder()
        {
            return order;
        }

        /// <summary>
        /// 获取订单原始总额（折前）
        /// </summary>
        /// <returns></returns>
        public override decimal GetOriginalAmount()
        {
            return order.OrderAmount;
        }

        /// <summary>
        /// 初始化订单信息
        /// </summary>
        /// <returns></returns>
        public override bool InitOrderInfo(out string msg)
        {
            // Initialising only sets PayableAmount from the order, through the same path that
            // every payment change uses.
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnClearPayments(out string msg)
        {
            msg = string.Empty;
            // Clearing resets the requested amount and leaves an empty list, creating one when the
            // base has none, before the payable amount is recomputed.
            RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            else
            {
                SelectedPayments.Clear();
            }
            return OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// This is protected virtual so a subclass can change how the payable amount is derived.
        /// Here it is the order total unchanged: an order of 350.00 makes PayableAmount 350.00
        /// whatever payments are selected.
        /// </summary>
        protected virtual decimal UpdatePayableAmount()
        {
            decimal amount = order.OrderAmount;
            PayableAmount = amount;
            return amount;
        }

        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // The payment argument is ignored. The payable amount depends only on the order, and
            // this call always returns true.
            UpdatePayableAmount();

            return true;
        }
        /// <summary>
        /// 构建支付明细
        /// </summary>
        /// <returns></returns>
        private List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> payments = new List<TicketPayment>();
            // Payments are expanded in selection order, and one IPayment may add several entries.
            // A null SelectedPayments makes foreach throw, and both callers turn that into a
            // failure message.
            foreach (IPayment p in SelectedPayments)
            {
                payments.AddRange(p.BuildTicketPayments());
            }
            return payments;
        }

        public override bool OnCompleted(out string msg)
        {
            // The false result carries no message text.
            msg = string.Empty;
            //不在此处处理
            return false;
        }

        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                // This does the same update as OrderConfirmation, so either step leaves the order
                // with the current payment lines and remark. Any exception becomes a false result
                // with the exception's message appended.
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
            var tpList = BuildTicketPayments();
            // The new list replaces any earlier payments on the order, so repeated updates do not
            // pile up entries.
            order.Paymemts = tpList;

            // GetRemark is inherited from the base context.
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
                msg = "单据保存失败！".Localize() + ex.Message;
                return false;
            }
        }

        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            return OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // The requested amount is reset before the payment is taken out and the payable amount
            // is recomputed.
            RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            SelectedPayments.Remove(payment);
            return OnPayableAmountChanged(null, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            RequestPayAmount = 0;
            if (SelectedPayments == null)
            {
                SelectedPayments = new List<IPayment>();
            }
            // The Contains check keeps a payment from being listed twice. Unlike removal, this
            // path returns true without recomputing the payable amount.
            if (!SelectedPayments.Contains(payment))
            {
                SelectedPayments.Add(payment);
            }
            return true;
        }
    }
}
