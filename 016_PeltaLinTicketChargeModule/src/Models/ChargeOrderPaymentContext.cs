/*
 * Handles repaying a charge order. It works out how much of the order is payable after an optional
 * fixed reduction, percentage discount or requested amount, tracks the payments the cashier
 * selects, and submits the repayment as a refund request. Every discount setter writes one private
 * reduction value, and UpdatePayableAmount turns it into PayableAmount as OrderAmount minus that
 * value. Member, card, coupon and point hooks refuse with a localized message. OrderConfirmation
 * or OnCompletedBefore copies the selected payments onto the order and stores it. OnCompleted then
 * sends the first of those payments to the refund service, completes the order in the repository
 * and prints a receipt.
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
    public class ChargeOrderPaymentContext : PaymentCaculateContext
    {
        /// <summary>
        /// The amount subtracted from Order.OrderAmount to give PayableAmount, and also sent as the
        /// refund discount. Null means no reduction. It is negative when SetOrderDiscount or
        /// SetRequestOrderAmount ask for more than OrderAmount.
        /// </summary>
        private decimal? _reductionAmount;
        public override string ContextTypeName
        {
            get { return "ChargeOrderPaymentContext"; }
        }

        public ChargeOrder Order { get; private set; }

        /// <summary>
        /// The order is dereferenced at once, so a null order throws NullReferenceException here.
        /// The base OrderAmount is copied only once, while the other members read Order.OrderAmount
        /// directly.
        /// </summary>
        public ChargeOrderPaymentContext(ChargeOrder order)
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

        /// <summary>
        /// Splits OrderAmount into a discountable base, capped at UsedAmount, and the remainder
        /// returned by GetTotalAmountByDisableEntireDiscount. The two always add back to
        /// OrderAmount. With OrderAmount 150 and UsedAmount 100 this returns 100 and the remainder
        /// is 50; with OrderAmount 80 it returns 80 and the remainder is 0.
        /// </summary>
        public override decimal GetOrderDiscountBaseOnAmount()
        {
            if (Order.OrderAmount > Order.UsedAmount)
                return Order.UsedAmount;
            return Order.OrderAmount;
        }

        public override decimal GetTotalAmountByDisableEntireDiscount()
        {
            if (Order.OrderAmount > Order.UsedAmount)
                return Order.OrderAmount - Order.UsedAmount;
            return 0.0m;
        }

        public override int UseCouponCount
        {
            get { return 0; }
        }

        /// <summary>
        /// This hook and the prepaid-card, shopping-card, coupon and point hooks below all return
        /// false with a localized message. Their out values are left null or zero.
        /// </summary>
        public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "挂账还款不允许使用会员".Localize();
            return false;
        }

        public override bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = "挂账还款不允许使用会员".Localize();
            return false;
        }

        public override bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = "挂账还款不允许使用预付卡".Localize();
            prepaidCardCosts = null;
            return false;
        }

        public override bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
        {
            msg = "挂账还款不允许使用购物卡".Localize();
            canUseShoppingCardCosts = null;
            return false;
        }

        public override bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = "";
            if (reductionAmount < 0.0m)
            {
                msg = "立减金额不能小于零！".Localize();
                return false;
            }
            // The upper bound is the discountable base, so a fixed reduction can never cut into
            // the remainder outside it.
            if (reductionAmount > this.GetOrderDiscountBaseOnAmount())
            {
                msg = "立减金额不能大于应还金额！".Localize();
                return false;
            }

            // A fixed reduction replaces any earlier discount or requested amount: OrderDiscount
            // returns to 100 and RequestOrderAmount is cleared.
            this.ReductionAmount = reductionAmount;
            this.RequestOrderAmount = null;
            this.OrderDiscount = 100;

            // Base plus remainder equals OrderAmount, so the stored value ends up equal to
            // reductionAmount. With OrderAmount 150, UsedAmount 100 and a reduction of 20, this
            // gives 100 - 20 + 50 = 130 payable and stores 20.
            decimal orderAmount = GetOrderDiscountBaseOnAmount() - reductionAmount + GetTotalAmountByDisableEntireDiscount();
            this._reductionAmount = this.Order.OrderAmount - orderAmount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
        {
            couponCodes = null;
            msg = "挂账还款不支持使用优惠券".Localize();
            return false;
        }

        /// <summary>
        /// discount is a percentage applied to the discountable base only, and it is not
        /// range-checked here.
        /// </summary>
        public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
        {
            msg = "";
            this.ReductionAmount = 0.0m;
            this.RequestOrderAmount = null;
            this.OrderDiscount = discount;   //更改此处的OrderDiscount类型为decimal，因为OrderDiscount的ToString在后面进行TicketOrder时调用，所以每次涉及到OrderDiscount都不需要
            //修改ToString了，否则要到很多地方修改，此处每次调用也不必每次都加OrderDiscount/100了，直接拿来用就是了

            decimal orderAmount = GetOrderDiscountBaseOnAmount() * discount / 100 + GetTotalAmountByDisableEntireDiscount();
            // With OrderAmount 150, UsedAmount 100 and discount 90, this gives 100 * 90 / 100 + 50
            // = 140, so the deduction and the stored reduction are 10. A discount above 100 gives
            // a negative deduction and a payable amount above OrderAmount.
            deductionAmount = this.Order.OrderAmount - orderAmount;
            this._reductionAmount = deductionAmount;
            return this.OnPayableAmountChanged(null, out msg);
        }

        /// <summary>
        /// A null amount is checked as 0 but clears the stored amount, so the full OrderAmount is
        /// payable again. The amount is checked against OriginalAmount, not OrderAmount. What is
        /// stored is OrderAmount minus the amount; if the amount is larger, the stored value is
        /// negative and the payable amount goes above OrderAmount.
        /// </summary>
        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            decimal checkedAmount = amount ?? 0.0m;
            if (GetOriginalAmount() < checkedAmount)
            {
                msg = "挂账还款不能大于应还金额！".Localize();
                return false;
            }

            msg = string.Empty;
            // Unlike the other setters, this leaves ReductionAmount, OrderDiscount and
            // RequestOrderAmount untouched. With OrderAmount 150 and amount 120, it stores 30, so
            // 120 becomes payable.
            this._reductionAmount = (amount == null ? (decimal?)null : this.Order.OrderAmount - amount.GetValueOrDefault());
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            msg = "挂账还款不支持使用优惠券".Localize();
            usedCouponDiscountMoney = default(decimal);
            return false;
        }

        public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            msg = "挂账还款不支持使用积分".Localize();
            usePointAmount = default(decimal);
            return false;
        }

        public override bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
        {
            msg = "挂账还款不支持使用购物卡".Localize();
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

        /// <summary>
        /// Resets the requested pay amount and empties the selection, creating the list if it was
        /// never set, then recomputes the payable amount.
        /// </summary>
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
            // A null reduction counts as zero. All recomputation in this class funnels through
            // this overridable method.
            var payableAmount = this.Order.OrderAmount - (this._reductionAmount ?? 0);

            this.PayableAmount = payableAmount;
            return payableAmount;
        }

        /// <summary>
        /// The payment argument is not used, so selecting a payment only refreshes PayableAmount,
        /// and the result is always true with an empty msg.
        /// </summary>
        public override bool OnPayableAmountChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            UpdatePayableAmount();

            return true;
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
            // In this class Order.Paymemts is only filled by UpdateOrderInfo. Unless the order
            // already carries payments, OrderConfirmation or OnCompletedBefore must run first;
            // otherwise nothing is submitted and the method returns false.
            if (this.Order == null)
                return false;
            if (Order.Paymemts == null || Order.Paymemts.Count() == 0)
                return false;

            bool result = false;
            long refundUid = 0;
            IChargeOrderServices chargeOrderService = ObjectsContainer.GetObject<IChargeOrderServices>(false);
            IChargeOrderRepository chargeOrderRep = ObjectsContainer.GetObject<IChargeOrderRepository>(false);
            // The PartPaid state is stored before the remote call. A failed refund therefore
            // leaves the order stored as PartPaid, with msg empty and the service error text not
            // passed out.
            Order.State = (int)ViewModels.ChargeType.PartPaid;
            chargeOrderRep.Update(Order);

            // Only the first payment is sent, and its amount plus the stored reduction is the
            // refund amount. A 130 payment with a 20 reduction sends refundAmount 150 and
            // refundDiscountAmount 20.
            var ticketPayment = Order.Paymemts.FirstOrDefault();
            if (Order.RefundTicketInfoList == null || Order.RefundTicketInfoList.Count() == 0) //整单
            {
                // LockForWPF runs the lambda, and its boolean becomes the outcome. The lambda sets
                // refundUid through the closure, and refundUid stays 0 when the response or its
                // result is null.
                if (WaitingWorkerThread.LockForWPF("正在提交还款信息，请稍等。。。".Localize(), () =>
                {
                    string error = "";
                    RefundForTotalResponseModel response = null;
                    var request = new RefundForTotalRequestModel()
                    {
                        subjectUid = Order.SubjectUid,
                        refundPayMethod = ticketPayment.PayMethodName,
                        refundPayMethodCode = ticketPayment.PayMethodCode ?? 0,
                        refundAmount = ticketPayment.Amount + this._reductionAmount.GetValueOrDefault(),

                        localOrderNo = ticketPayment.localOrderNo,
                        externalOrderNo = ticketPayment.externalOrderNo,
                        payDeviceResult = ticketPayment.PayDeviceResult.ToJson(),
                        subSubjectUid = Order.SubSubjectUids,
                        refundDiscountAmount = this._reductionAmount.GetValueOrDefault()
                    };
                    bool success;
                    // A whole-order refund goes through the sub-subject call when sub-subject uids
                    // are present, and through the total call otherwise.
                    if (Order.SubSubjectUids != null && Order.SubSubjectUids.Any())
                        success = chargeOrderService.RefundForSubSubject(request, out response, out error);
                    else
                        success = chargeOrderService.RefundForTotal(request, out response, out error);
                    refundUid = response?.result?.refundUid ?? 0;
                    return success;
                }, 0))
                {
                    result = true;
                }
            }
            else
            {
                // A per-ticket refund sends the ticket list instead and passes no sub-subject
                // uids.
                if (WaitingWorkerThread.LockForWPF("正在提交还款信息，请稍等。。。".Localize(), () =>
                {
                    string error = "";
                    RefundForTicketsResponseModel response = null;
                    var success = chargeOrderService.RefundForTickets(
                        new RefundForTicketsRequestModel()
                        {
                            subjectUid = Order.SubjectUid,
                            refundPayMethod = ticketPayment.PayMethodName,
                            refundPayMethodCode = ticketPayment.PayMethodCode ?? 0,
                            refundAmount = ticketPayment.Amount + this._reductionAmount.GetValueOrDefault(),
                            refundTicketInfoList = Order.RefundTicketInfoList,
                            localOrderNo = ticketPayment.localOrderNo,
                            externalOrderNo = ticketPayment.externalOrderNo,
                            payDeviceResult = ticketPayment.PayDeviceResult.ToJson(),
                            refundDiscountAmount = this._reductionAmount.GetValueOrDefault()
                        },
                        out response,
                        out error);
                    refundUid = response?.result?.refundUid ?? 0;
                    return success;
                }, 0))
                {
                    result = true;
                }
            }
            if (result)
            {
                // These steps run only after the service reports success, and the receipt is
                // queued after the order is completed with the refund uid.
                chargeOrderRep.Complete(Order.OrderUid, refundUid);
                Print();
            }

            return result;
        }
        /// <summary>
        /// 打印还款回执
        /// </summary>
        private void Print()
        {
            // Re-checks the order and its payments before printing. The receipt takes the first
            // payment and UsedAmount minus OrderAmount as its last value.
            if (this.Order == null)
                return;
            if (Order.Paymemts == null || Order.Paymemts.Count() == 0)
                return;
            var ticketPayment = Order.Paymemts.FirstOrDefault();
            RepayTicketTemplate repayTicket = new RepayTicketTemplate();
            repayTicket.SetTemplate(Order.SubjectName, ticketPayment.Amount, ticketPayment.PayMethodName, Order.UsedAmount - Order.OrderAmount);
            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.None, repayTicket, new RepayTicketDataReader());
        }

        /// <summary>
        /// Any exception from building payments or from the repository update becomes a false
        /// result, with the exception message appended.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        {
            try
            {
                UpdateOrderInfo();

                IChargeOrderRepository chargeOrderRep = ObjectsContainer.GetObject<IChargeOrderRepository>(false);
                chargeOrderRep.Update(Order);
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

                IChargeOrderRepository chargeOrderRep = ObjectsContainer.GetObject<IChargeOrderRepository>(false);
                // Does the same as OnCompletedBefore, except that it saves the order instead of
                // updating it.
                chargeOrderRep.Save(Order);
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = "单据保存失败！".Localize() + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The payment is not added to SelectedPayments here; OnSelectedPaymentsChanged does that.
        /// </summary>
        public override bool OnPaymentSelected(IPayment payment, out string msg)
        {
            return this.OnPayableAmountChanged(payment, out msg);
        }

        public override bool OnRemovePayment(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0.0m;
            if (this.SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            // Removing a payment that is not in the list changes nothing, but the amount is still
            // recomputed and true is returned.
            this.SelectedPayments.Remove(payment);
            return this.OnPayableAmountChanged(null, out msg);
        }

        public override bool OnSelectedPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            this.RequestPayAmount = 0.0m;
            if (this.SelectedPayments == null)
                this.SelectedPayments = new List<IPayment>();
            // Duplicates are ignored. The payable amount is not recomputed here.
            if (!this.SelectedPayments.Contains(payment))
                this.SelectedPayments.Add(payment);
            return true;
        }
        #endregion
    }
}
