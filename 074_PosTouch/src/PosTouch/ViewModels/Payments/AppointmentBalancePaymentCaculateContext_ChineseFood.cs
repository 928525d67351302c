/*
 * Calculates and records a refund for an order tied to an appointment, where amounts already paid
 * on the appointment count as a deposit against the order total. The constructor loads the
 * appointment's payments from the repository, turns them into order payments and sums them into
 * Deposit. UpdatePayableAmount then subtracts that deposit, pass-product amounts and coupon
 * deductions from the cart total, and a negative result becomes RefundAmount. The refund-selection
 * callbacks keep a list of chosen refund methods and recompute the amounts when it changes. At
 * save time the deposit use and refund are written onto the ticket instead of the normal save, and
 * a refund to change is credited to the customer before completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PosTouch._Model;
using PosTouch.CustomerDisplay;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    /// <summary>
    /// 关联“预约单”的订单中的“余额”的退款计算上下文。
    /// </summary>
    internal class AppointmentBalancePaymentCaculateContext_ChineseFood : PaymentContext_ChineseFood, IPaymentRefundCaculateContext, IOrderInfo, IRemarkWriteable
    {
        #region 数据

        /// <summary>
        /// Pay method code that marks the deposit line among ticket payments; BuildTicketPayments
        /// writes it and AppointmentSaveChange looks it up.
        /// </summary>
        private const int DepositPayMethodCode = 54;

        /// <summary>
        /// Refund methods the user has chosen, in selection order; the first one is the method
        /// DoSaveChange records. The constructor creates it, and each callback also creates it if
        /// null.
        /// </summary>
        private List<IPayment> _selectedRefundMethods;
        /// <summary>
        /// Order payments built from the appointment's payments in the constructor; their sum
        /// becomes Deposit.
        /// </summary>
        private IEnumerable<OrderPayment> _orderPayments;

        /// <summary>获取订单中使用的优惠卡信息列表。</summary>
        /// <returns></returns>
        public IEnumerable<OrderDiscountDetail> GetOrderDiscountDetails()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IOrderPartial> OrderPartials
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>获取或设置订单需要退款的总金额。
        /// <see cref="UpdatePayableAmount"/>
        /// </summary>
        public decimal RefundAmount { get; private set; }

        /// <summary>获取退款模式。
        /// </summary>
        public override PaymentRefundMode PaymentRefundMode => default(PaymentRefundMode);

        #endregion

        #region IRefundPaymentCaculateContext Members

        /// <summary>过滤退款支付的订单规则.
        /// </summary>
        /// <param name="payment">需要过滤的支付.</param>
        /// <returns><c>true</c>表示支付可用，反之表示不可用.</returns>
        public bool FilterRefundPaymentByOrderRule(IPayment payment)
        {
            // Every payment method is offered for the refund; no order-specific rule narrows the
            // list.
            return true;
        }

        /// <summary>获取订单支付明细
        /// </summary>
        /// <returns>
        /// 订单支付明细.
        /// </returns>
        public IEnumerable<OrderPayment> GetOrderPayments()
        {
            // Returns an empty list rather than null so callers can enumerate without a check.
            return _orderPayments ?? new List<OrderPayment>();
        }

        /// <summary>获取除指定支付方式外，已选退款支付方式的金额合计.
        /// </summary>
        /// <param name="payment">支付方式.</param>
        /// <returns>
        /// 其他已选退款支付方式的金额合计，如果没有已选退款支付方式，则返回0.
        /// </returns>
        public decimal GetRefundedAmount(IPayment payment)
        {
            if (_selectedRefundMethods == null)
                return 0;
            // Methods are matched with Equals, so the one being edited is left out of its own
            // total. Example: with A at 20 and B at 30 selected, asking for B gives 20.
            return _selectedRefundMethods.Where(item => !item.Equals(payment)).Sum(item => item.PayAmount);
        }

        /// <summary>可退金额被选中触发事件</summary>
        public bool OnRefundPaymentSelected(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null)
                _selectedRefundMethods = new List<IPayment>();
            // The Contains check keeps a method selected twice from being counted twice in
            // GetRefundedAmount.
            if (!_selectedRefundMethods.Contains(payment))
                _selectedRefundMethods.Add(payment);
            // Recomputes the refund first, then lets the selected payment compute its own share
            // against this context.
            return OnRefundableAmountChanged(payment, out msg);
        }

        public bool OnRemoveRefundPayment(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null)
                _selectedRefundMethods = new List<IPayment>();
            // Removing a method that was never selected leaves the list as it was before the
            // recompute.
            _selectedRefundMethods.Remove(payment);
            // Passing null recomputes the amounts without asking any payment to recalculate.
            return OnRefundableAmountChanged(null, out msg);
        }

        public bool OnSelectedRefundPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            // Resets the requested amount and, unlike OnRefundPaymentSelected, records the method
            // without recomputing the refund.
            this.RequestPayAmount = 0;
            if (_selectedRefundMethods == null)
                _selectedRefundMethods = new List<IPayment>();
            if (!_selectedRefundMethods.Contains(payment))
                _selectedRefundMethods.Add(payment);
            return true;
        }

        public bool OnClearRefundPayments(out string msg)
        {
            if (_selectedRefundMethods == null)
                _selectedRefundMethods = new List<IPayment>();
            _selectedRefundMethods.Clear();
            // With the list empty, DoSaveChange throws if a refund is still due until a method is
            // selected again.
            return OnRefundableAmountChanged(null, out msg);
        }

        /// <summary>可退金额改变触发事件。
        /// </summary>
        private bool OnRefundableAmountChanged(IPayment payment, out string msg)
        {
            msg = "";
            // UpdatePayableAmount sets both PayableAmount and RefundAmount; the next line restates
            // RefundAmount from PayableAmount.
            UpdatePayableAmount();//更新应退款金额
            // Clamps to zero or below: a payable of -30 gives a refund of -30, and a payable of 15
            // gives 0.
            this.RefundAmount = Math.Min(this.PayableAmount, 0);

            if (payment != null)
            {
                // The payment receives this context, so it can read RefundAmount and
                // GetRefundedAmount while computing.
                return payment.CaculateForRefund(this, null, ref msg);
            }
            return true;
        }

        #endregion

        private IEnumerable<OrderPayment> GetOrderPaymentsBy(IEnumerable<AppointmentPayment> appointmentPayments)
        {
            List<OrderPayment> orderPayments = new List<OrderPayment>();
            // Null or empty input yields an empty list, so Deposit becomes 0.
            if (appointmentPayments != null && appointmentPayments.Any())
            {
                foreach (var p in appointmentPayments)
                {
                    long paymentId = 0;
                    if (!string.IsNullOrEmpty(p.paymentId))
                        long.TryParse(p.paymentId, out paymentId);
                    int payCode = 0;
                    // payMethod wins when set; payMethodCode is used only when payMethod is 0.
                    if (p.payMethod != 0)
                    {
                        payCode = p.payMethod;
                    }
                    else
                    {
                        payCode = p.payMethodCode;
                    }

                    orderPayments.Add(new OrderPayment
                     {
                         PayAmount = p.amount,
                         PaymentCode = payCode,
                         PaymentId = paymentId,
                         LocalOrderNo = p.localOrderNo,
                         LocalPayDeviceHistory = p.localPayHistory
                     });
                }


            }
            return orderPayments;
        }

        /// <summary>附加保存订单中的“账户余额”的退款相关信息。
        /// </summary>
        protected override void DoSaveChange(List<TicketPayment> payments, Ticket ticket)
        {
            // The appointment path runs only when the cart is linked to an appointment or
            // appointment ticket and the refund is nonzero; otherwise the base class saves
            // normally.
            if (shoppingcart != null && (shoppingcart.AppointmentTicketUId > 0 || shoppingcart.AppointmentUid > 0)
                && Math.Abs(RefundAmount) > 0)
            {
                // A refund that is due with no selected method aborts the save.
                if (_selectedRefundMethods.Any())
                {
                    AppointmentSaveChange(payments, RefundAmount, _selectedRefundMethods.First());
                    CDBase.Current.Change(this.ChangeAmount.ToString(), CustomerDisplayPriority.MID);

                }
                else
                    throw new InvalidOperationException();
                // Returning here skips base.DoSaveChange for the appointment refund.
                return;
            }
            base.DoSaveChange(payments, ticket);
        }

        protected override List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            // When a refund is due, the list holds only the deposit line reduced by the refund,
            // and the base payments are not built.
            if (Math.Abs(RefundAmount) > 0)
            {
                if (shoppingcart.Deposit != null && shoppingcart.Deposit > 0)
                {
                    var hasDeposit = ticketPayments?.FirstOrDefault(T => T.PayMethodCode == DepositPayMethodCode);
                    if (hasDeposit == null)
                    {
                        // RefundAmount is negative, so this records what is kept from the deposit:
                        // a deposit of 100 with a refund of -30 records 70.
                        ticketPayments.Add(new TicketPayment(
                    UIdGenerator.CreateNew(),
                    OrderUId,
                    PayMethod.DEPOSIT.ToString(),
                    DepositPayMethodCode,
                    shoppingcart.Deposit.Value + RefundAmount));

                    }
                }
                return ticketPayments;
            }
            else
            {
                // With no refund, the regular payments come from the base class and the full
                // deposit is appended below.
                ticketPayments = base.BuildTicketPayments();

            }
            if (shoppingcart.Deposit != null && shoppingcart.Deposit > 0)
            {
                // The deposit line is added only if the base list has no payment with the deposit
                // code, so it is not duplicated.
                var hasDeposit = ticketPayments?.FirstOrDefault(T => T.PayMethodCode == DepositPayMethodCode);
                if (hasDeposit == null)
                {
                    ticketPayments.Add(new TicketPayment(
                UIdGenerator.CreateNew(),
                OrderUId,
                PayMethod.DEPOSIT.ToString(),
                DepositPayMethodCode,
                shoppingcart.Deposit.Value));
                }
            }
            return ticketPayments;
        }

        public override bool OnCompletedBefore(out string msg)
        {

            // 零钱转存逻辑
            if (this.Customer != null && this.Customer.UId > 0 && Math.Abs(this.RefundAmount) > 0
                && this._selectedRefundMethods.Any(o => o.GetPaymentCode() == (int)PayMethod.CHANGE))
            {
                // Runs only for a known customer, a nonzero refund and a selected change method.
                // The in-memory balance is raised here, and the call below credits the same
                // absolute amount to the customer's change account.
                this.Customer.Money = this.Customer.Money + Math.Abs(this.RefundAmount);

                // Runs the recharge behind a blocking wait dialog with a localized title and
                // message.
                WaitingWorkerThread.Lock(
                     "零钱转存".Localize(),
                     "系统正在进行零钱转存，请稍后...".Localize(),
                      () =>
                      {
                          return CustomerManager.RechargeToChange(this.Customer.UId, Math.Abs(this.RefundAmount), true);
                      },
                      0, false, true);
            }
            // The base completion step runs in every case, after any transfer to change.
            return base.OnCompletedBefore(out msg);

        }

        private void AppointmentSaveChange(List<TicketPayment> payments, decimal refundAmount, IPayment payment)
        {
            if (payment == null)
                throw new ArgumentException();
            // The refund must be zero or negative, matching the sign of RefundAmount; a positive
            // value is rejected.
            if (refundAmount > 0)
                throw new ArgumentException();
            refundAmount = Math.Abs(refundAmount);
            // The deposit line from the payments being saved, as produced by BuildTicketPayments;
            // it may be null.
            var depositTickePayment = payments?.FirstOrDefault(T => T.PayMethodCode == DepositPayMethodCode);

            int refundPayCode = 0;
            // A refund to change is recorded under a special change code instead of the payment's
            // own code.
            if (payment.GetPaymentCode() == (int)PayMethod.CHANGE)
            {
                refundPayCode = (int)PaySpecialMethods.CHANGE_POSZF;
            }
            else
            {
                refundPayCode = payment?.GetPaymentCode() ?? 0;
            }
            // Replaces any earlier deposit record on the ticket.
            Ticket.appointmentDeposit = new Ticket.AppointmentDeposit();
            Ticket.appointmentDeposit.useAmount = depositTickePayment?.Amount;
            // The refunded part of the deposit is the cart deposit minus the used amount, or 0
            // when there is no deposit or no deposit line. Example: a deposit of 100 with a
            // deposit line of 70 gives 30.
            Ticket.appointmentDeposit.refundAmount = shoppingcart?.Deposit > 0 ? (shoppingcart.Deposit - depositTickePayment?.Amount) ?? 0 : 0;
            Ticket.appointmentDeposit.refundPayMethodCode = refundPayCode;
            // Takes the local order number from the first ticket payment the refund method builds,
            // or null.
            Ticket.appointmentDeposit.refundLocalOrderNo = payment?.BuildTicketPayments()?.FirstOrDefault()?.localOrderNo;
            Ticket.appointmentDeposit.ticketDatetime = Ticket.Datetime;
        }
        #region IRefundPaymentCaculateContext Members

        /// <summary>设置需要退款的金额。
        /// </summary>
        /// <param name="refundAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SetRequestRefundAmount(decimal refundAmount, out string msg)
        {
            // The refund is derived from the cart, the deposit and the deductions, so setting it
            // directly always fails.
            throw new InvalidOperationException("不支持修改退款金额".Localize());
        }

        #endregion

        /// <summary>构造关联指定预约单的退款计算上下文。</summary>
        public AppointmentBalancePaymentCaculateContext_ChineseFood(ShoppingcartInstance shoppingcartInstance, V_Ticket shoppingcart, Customer customer, ShoppingcartExternalInfo shoppingcartExternalInfo)
            : base(shoppingcartInstance, shoppingcart, customer, shoppingcartExternalInfo)
        {
            // Both lists start empty so the callbacks and GetOrderPayments see empty lists rather
            // than null.
            this._selectedRefundMethods = new List<IPayment>();
            this._orderPayments = new List<OrderPayment>();

            IAppointmentPaymentRepository _appointmentPaymentRepository = ObjectsContainer.GetObject<IAppointmentPaymentRepository>();
            // Payments are looked up by the cart's AppointmentUid only, not by
            // AppointmentTicketUId.
            List<AppointmentPayment> listAppointmentPayments = _appointmentPaymentRepository.GetAppointmentPaymentByAppointmentUid(shoppingcart.AppointmentUid);
            this._orderPayments = GetOrderPaymentsBy(listAppointmentPayments);
            if (this._orderPayments != null)
                this.Deposit = this._orderPayments.Sum(o => o.PayAmount);

        }

        /// <summary>
        /// 打开时重新计算应收金额
        /// </summary>
        protected override decimal UpdatePayableAmount()
        {
            IEnumerable<PeltaLinPayCoupon> peltaLinPayCoupons = null;
            // Coupon info arrives through the out parameter; null is treated as no coupons.
            GetPeltaLinPayCouponInfo(out peltaLinPayCoupons);
            decimal peltaLinPayCouponAmount = 0;
            foreach (var peltaLinPayCoupon in peltaLinPayCoupons ?? new List<PeltaLinPayCoupon>()) //扣抵金额
            {
                peltaLinPayCouponAmount += peltaLinPayCoupon.PayAmount;
            }
            // Example: a total of 100, a deposit of 120 and no passes or coupons give -20, which
            // becomes a refund of 20.
            decimal payableAmountAfter = this.shoppingcart.TotalAmount - Deposit - GetPassProductAmount() - peltaLinPayCouponAmount;
            if (payableAmountAfter < 0)
                this.RefundAmount = payableAmountAfter;
            else
            {
                this.RefundAmount = 0;
                // With no refund, the payable ignores pass and coupon deductions: a total of 100
                // and a deposit of 30 give 70 even with a coupon of 10.
                payableAmountAfter = this.shoppingcart.TotalAmount - Deposit;
            }

            // PayableAmount is negative exactly when a refund is due. OnRefundableAmountChanged
            // copies a negative value into RefundAmount, and zero otherwise.
            this.PayableAmount = payableAmountAfter;

            // The returned value is the same as the new PayableAmount.
            return payableAmountAfter;
        }

        IEnumerable<SaleGuider> IOrderInfo.SaleGuiders
        {
            // Exposes the base sale guiders through the IOrderInfo interface.
            get { return base.SaleGuiders; }
        }
    }
}
