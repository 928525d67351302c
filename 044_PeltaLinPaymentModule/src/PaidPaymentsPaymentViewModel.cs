/*
 * Shows the payments already taken on a partially paid order as one payment method, and lets each
 * one be refunded in part. PaidPaymentsPaymentViewModel reads the context's PartialPaidInfo. It
 * groups each main payment record with the records whose Uidx points at its UId, and wraps each
 * group in a PaidPaymentViewModel. A PaidPaymentViewModel splits its group into one payment and
 * its refunds. Its Refund runs a separate refund page over a PartialPayModeRefundCalculateContext,
 * which records the refund ticket. After a successful refund the context is told of the new record
 * and the parent list is rebuilt, so totals are recomputed from PartialPaidInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Commands;

namespace PeltaLin.PaymentModule
{


    /// <summary>
    /// 已部分支付付款方式页面ViewModel
    /// </summary>
    public class PaidPaymentsPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Backing list that only RefreshPaidPayments changes; the UI sees it only through the
        /// read-only PaidPayments wrapper.
        /// </summary>
        private ObservableCollection<PaidPaymentViewModel> _paidPayments = new ObservableCollection<PaidPaymentViewModel>();
        private ConsumedCouponsViewModel _consumedCouponsViewModel;
        private Decimal _paidTotalAmount;
        public PaidPaymentsPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment) : base(pageViewModel, context, payment) {
            // 此付款方式有会影响计算数据的入口(比如选择付款方式，就会改变优惠结果，要一直显示到点击付款)
            this.PaymentPageViewModel.DisableAutoCalculate = true;

            this.StartRefundCommand = new RelayCommand(StartRefund);
            this.PaidPayments = new ReadOnlyObservableCollection<PaidPaymentViewModel>(this._paidPayments);
            this.ConsumedCouponsViewModel = new ConsumedCouponsViewModel(this.PaymentPageViewModel, this.Context);
            // Passing false fills the list and the total without asking the page to recompute
            // order discounts and payments; the public RefreshPaidPayments passes true.
            this.RefreshPaidPayments(false);
        }


        public Decimal PaidTotalAmount {
            get {
                return this._paidTotalAmount;
            }
            private set {
                this._paidTotalAmount = value;
                base.RaiseNotifyPropertyChanged("PaidTotalAmount");
            }
        }

        public ReadOnlyObservableCollection<PaidPaymentViewModel> PaidPayments { get; }
        public ConsumedCouponsViewModel ConsumedCouponsViewModel {
            get {
                return this._consumedCouponsViewModel;
            }
            private set {
                this._consumedCouponsViewModel = value;
                base.RaiseNotifyPropertyChanged("ConsumedCouponsViewModel");
            }
        }

        #region 发起退款
        public ICommand StartRefundCommand { get; }

        private void StartRefund() {
            this.Controller?.OpenPaidPaymentsRefundDialog(this);
        }
        #endregion


        #region 已支付项刷新
        /// <summary>
        /// 刷新已支付的支付项
        /// </summary>
        /// <param name="refreshOrderDiscountAndPayments">是否刷新订单优惠和已支付弹窗</param>
        private void RefreshPaidPayments(bool refreshOrderDiscountAndPayments) {
            // Rebuilds from scratch on every call, so earlier PaidPaymentViewModel instances are
            // dropped rather than updated.
            this._paidPayments.Clear();

            // A missing PartialPaidInfo gives an empty source, leaving PaidPayments empty and
            // PaidTotalAmount at zero.
            List<PaidTicketPayment> paidPaymentInfos = this.Context.PartialPaidInfo?.PaidOrRefundedPaymentInfos ?? new List<PaidTicketPayment>();
            //构建已支付的支付项信息 用于显示
            foreach (PaidTicketPayment ticketPayment in paidPaymentInfos.Where(T => T.Uidx == 0)) {
                List<PaidTicketPayment> refundPays = new List<PaidTicketPayment>();
                refundPays.Add(ticketPayment);
                // Children are linked by a Uidx equal to the main record's UId, so a record whose
                // Uidx matches no main record is never shown.
                var children = paidPaymentInfos.Where(T => T.Uidx == ticketPayment.UId);
                if (children.Any() && children.Count() > 0) {
                    refundPays.AddRange(children);
                }
                PaidPaymentViewModel paidPaymentViewModel = new PaidPaymentViewModel(this, refundPays);
                this._paidPayments.Add(paidPaymentViewModel);
            }
            // Each group contributes its non-negative payment amount before refunds, plus
            // CouponPaidAmount once: groups of 100 and 50 with 20 in coupons give 170.
            this.PaidTotalAmount = this.PaidPayments.Sum(o => o.PaidTotalAmount) + (this.Context.PartialPaidInfo?.CouponPaidAmount ?? Decimal.Zero);
            if (refreshOrderDiscountAndPayments) {
                this.PaymentPageViewModel.RefreshOrderDiscountAndPayments();
            }
        }

        /// <summary>
        /// 刷新已支付的支付项
        /// </summary>
        public void RefreshPaidPayments() {
            // Refreshes the page's order discounts and payments first, then calls Refresh with the
            // page; Refund takes this path after a refund is saved.
            this.RefreshPaidPayments(true);
            Refresh(this.PaymentPageViewModel);
        }
        #endregion

        #region 选择/反选
        /// <summary>
        /// 选中此付款方式
        /// </summary>
        /// <returns>支付方式是否可被选中</returns>
        protected override Boolean OnSelectPayment() {
            Boolean success = base.OnSelectPayment();

            // Even when the base accepts, selection is refused if PartialPaidInfo has no paid or
            // refunded records, no third-party coupon infos and no PeltaLin coupon infos; any one
            // of the three being non-empty is enough.
            if (success) {
                LogUtils.LogApplicationInfo("DEBUG.PaidPayment", "选中此付款方式 success:" + success);
                // ProcessingResult已支付处理成功
                if (this.Context?.PartialPaidInfo?.PaidOrRefundedPaymentInfos?.Any() != true &&
                   this.Context?.PartialPaidInfo?.OrderThirdCouponInfos?.Any() != true &&
                   this.Context?.PartialPaidInfo?.PeltalinCouponInfos?.Any() != true) {

                    LogUtils.LogApplicationInfo("DEBUG.PaidPayment", "选中此付款方式 但是已支付信息不对:");
                    return false;
                }


            }

            return success;
        }
        /// <summary>
        /// 反选此付款方式
        /// </summary>
        /// <returns>支付方式是否可被反选</returns>
        protected override Boolean OnUnselectPayment() {
            // The method cannot be unselected while any paid group or consumed coupon is listed;
            // the base check runs only when both are empty.
            if (this._paidPayments.Any() || this._consumedCouponsViewModel.ConsumedCoupons.Any()) {
                return false;
            }
            return base.OnUnselectPayment();
        }
        #endregion
    }

    /// <summary>
    /// 已支付支付方式ViewModel
    /// </summary>
    public class PaidPaymentViewModel : Bindable
    {
        #region Fields
        private String _paymentName;
        private Decimal _paidTotalAmount;
        private Decimal? _pendingRefundAmount;
        private Decimal _refundedTotalAmount = new Decimal();
        private Decimal _refundableAmount;
        private PaidPaymentsPaymentViewModel _paidPaymentsPaymentViewModel;
        private List<PaidTicketPayment> _refundTicketPayments = new List<PaidTicketPayment>();
        private PaymentCaculateContext _context;
        private OrderPayment _paymentOrder;
        private PaymentPageViewModel _paymentPageViewModel;
        private PaidTicketPayment _payTicketPayment;
        #endregion

        public String PaymentName {
            get { return this._paymentName; }
            set {
                this._paymentName = value;
                base.RaiseNotifyPropertyChanged("PaymentName");
            }
        }

        public Decimal PaidTotalAmount {
            get { return this._paidTotalAmount; }
            set { this._paidTotalAmount = value; }
        }

        public Decimal? PendingRefundAmount {
            get { return this._pendingRefundAmount; }
            set {
                this._pendingRefundAmount = value;
                base.RaiseNotifyPropertyChanged("PendingRefundAmount");
            }
        }

        public Decimal RefundedTotalAmount {
            get { return this._refundedTotalAmount; }
            private set {
                this._refundedTotalAmount = value;
                base.RaiseNotifyPropertyChanged("RefundedTotalAmount");
            }
        }

        public Decimal RefundableAmount {
            get { return this._refundableAmount; }
            private set {
                this._refundableAmount = value;
                base.RaiseNotifyPropertyChanged("RefundableAmount");
            }
        }

        public ICommand RefundCommand { get; }

        /// <summary>
        /// Takes one group from RefreshPaidPayments. A null or empty group throws
        /// ArgumentException, and a group of two or more must hold a record with Uidx 0 and no
        /// record linked to another parent.
        /// </summary>
        public PaidPaymentViewModel(PaidPaymentsPaymentViewModel paidPaymentsViewModel, IEnumerable<PaidTicketPayment> ticketPayments) {
            if (ticketPayments == null || !ticketPayments.Any()) {
                throw new ArgumentException();
            }
            this._paidPaymentsPaymentViewModel = paidPaymentsViewModel;
            this._paymentPageViewModel = this._paidPaymentsPaymentViewModel.PaymentPageViewModel;
            //收款记录，至少会有两种数据，一种是主记录，一种是找零记录
            if (ticketPayments.Count() > 1) {
                // Only checked for several records; a single record is accepted whatever its Uidx.
                PaidTicketPayment mainPayment = ticketPayments.FirstOrDefault(T => T.Uidx == 0);
                if (mainPayment == null) {
                    throw new ArgumentException();
                }
                if (ticketPayments.Any(o => o.Uidx != 0 && o.Uidx != mainPayment.UId)) {
                    throw new ArgumentException();
                }
            }
            // A zero or positive amount is the payment and only one is allowed, since a second one
            // throws. Negative amounts are refunds, and a group with only negative records throws
            // ArgumentException after the loop.
            foreach (var item in ticketPayments) {
                //根据付款金额正负区分付款项和退款项
                if (item.Amount >= Decimal.Zero) {
                    if (this._payTicketPayment == null) {
                        this._payTicketPayment = item;
                    }
                    else {
                        throw new Exception();
                    }
                }
                else {
                    this._refundTicketPayments.Add(item);
                }
            }
            if (this._payTicketPayment == null) {
                throw new ArgumentException();
            }
            this.RefundCommand = new RelayCommand(Refund);

            // Copies from the payment record what the refund context later reuses; a null
            // PayMethodCode becomes 0.
            this._paymentOrder = new OrderPayment() {
                PaymentCode = this._payTicketPayment.PayMethodCode ?? default(Int32),
                PaymentId = this._payTicketPayment.PaymentId,
                LocalOrderNo = this._payTicketPayment.localOrderNo,
                PayAmount = this._payTicketPayment.Amount,
            };

            this._context = this._paymentPageViewModel.Context;
            this.PaymentName = this._payTicketPayment.GetPayMethodName();
            this.PaidTotalAmount = this._paymentOrder.PayAmount;
            // Null means no refund amount has been entered; Refund reads it after the input
            // dialog.
            this.PendingRefundAmount = null;
            // Refunds are stored as negative amounts, so their absolute values are summed: payment
            // 100 with refunds -30 and -20 gives RefundedTotalAmount 50 and RefundableAmount 50.
            this.RefundedTotalAmount = this._refundTicketPayments.Sum(o => Math.Abs(o.Amount));
            // Clamped at zero: payment 100 with refunds totalling 120 gives 0, not -20.
            this.RefundableAmount = this.PaidTotalAmount - this.RefundedTotalAmount >= Decimal.Zero ? this.PaidTotalAmount - this.RefundedTotalAmount : Decimal.Zero;
        }


        #region 退款
        /// <summary>
        /// 执行退款逻辑
        /// </summary>
        public void Refund() {
            // PendingRefundAmount is read right after the input dialog. If it is then null or
            // negative, no branch runs and nothing happens, while zero only shows a message.
            this.Controller?.OpenInputRefundAmountDialog(this);
            if (this.PendingRefundAmount.HasValue) {
                if (this.PendingRefundAmount == default(Decimal)) {
                    this.Controller.ShowMessage("退款金额需大于0！".Localize());
                    return;
                }
                if (this.PendingRefundAmount > default(Decimal)) {
                    // The refund runs on a fresh PaymentPageViewModel in Refund mode with its own
                    // controller, built from the current owner handle or IntPtr.Zero. The context
                    // limits it to this one payment and the entered amount.
                    PartialPayModeRefundCalculateContext refundContext = new PartialPayModeRefundCalculateContext(this._paymentOrder, this.PendingRefundAmount.Value);
                    PaymentPageViewModel refundPageViewModel = new PaymentPageViewModel(PaymentEntrance.Refund, refundContext) {
                        Controller = PaymentViewControllerFactory.Create(this.Controller?.OwnerHandle ?? IntPtr.Zero)
                    };
                    // The page is driven through load, start refund and close in code, and its
                    // outcome is read afterwards from IsRefundMode and IsRefundSuccessful.
                    refundPageViewModel.PaymentPageLoaded();
                    refundPageViewModel.StartRefundCommand.Execute(null);//执行部分退款
                    refundPageViewModel.OnPaymentPageClosed();
                    // A page not in refund mode after this sequence throws
                    // InvalidOperationException; an unsuccessful refund returns and leaves the
                    // lists as they were.
                    if (refundPageViewModel.IsRefundMode) {
                        if (refundPageViewModel.IsRefundSuccessful) {
                            String msg = String.Empty;
                            // Passes the original payment record and the refund record that the
                            // refund context captured in OnCompleted, and shows msg when saving
                            // fails. Promotions are refreshed before the paid list is rebuilt.
                            bool saved = this._context.OnCompletedOfPartialRefund(this._payTicketPayment, refundContext.RefundTicketPayment, ref msg);
                            this.Controller.ShowMessage(saved ? "退款成功！".Localize() : msg);
                            this.Controller?.ClosePaidPaymentsRefundDialog();
                            this._paymentPageViewModel.RefreshPromotion();
                            this._paidPaymentsPaymentViewModel.RefreshPaidPayments();
                        }
                        else {
                            return;
                        }
                    }
                    else {
                        throw new InvalidOperationException();
                    }
                }
            }
        }
        #endregion


        public PaymentViewController Controller {
            get {
                return this._paymentPageViewModel?.Controller;
            }
        }
    }

    /// <summary>
    /// 退款计算上下文
    /// </summary>
    class PartialPayModeRefundCalculateContext : RefundCalculateContext
    {
        /// <summary>
        /// Negative amounts throw; zero is accepted here, though Refund passes only positive
        /// amounts.
        /// </summary>
        public PartialPayModeRefundCalculateContext(OrderPayment orderPayment, Decimal refundAmount) {
            if (refundAmount < Decimal.Zero) {
                throw new ArgumentException();
            }
            // RefundAmount is kept negative, so GetOrderAmount and GetOriginalAmount report -30
            // for a refund of 30.
            this.RefundAmount = Math.Abs(refundAmount) * -1;
            this._orderPayments = new List<OrderPayment>();
            Decimal amount = orderPayment.PayAmount;
            // The single order payment carries the smaller of the paid amount and the refund
            // amount. Paid 100 with a refund of 30 gives 30; a refund of 150 gives 100 while
            // RefundAmount stays -150.
            if (orderPayment.PayAmount > refundAmount) {
                amount = refundAmount;
                this._orderPayments.Add(new OrderPayment() { PaymentCode = orderPayment.PaymentCode, LocalOrderNo = orderPayment.LocalOrderNo, LocalPayDeviceHistory = orderPayment.LocalPayDeviceHistory, PayAmount = amount });
                return;
            }

            this._orderPayments.Add(new OrderPayment() { PaymentCode = orderPayment.PaymentCode, LocalOrderNo = orderPayment.LocalOrderNo, LocalPayDeviceHistory = orderPayment.LocalPayDeviceHistory, PayAmount = amount });
        }
        /// <summary>
        /// Holds exactly one entry once the constructor has run, whichever branch added it.
        /// </summary>
        List<OrderPayment> _orderPayments;
        public override PaymentRefundMode PaymentRefundMode {
            get {
                return PaymentRefundMode.Partial;
            }
        }

        public override decimal RefundAmount { get; }
        /// <summary>
        /// 退款交易记录
        /// </summary>
        public TicketPayment RefundTicketPayment { get; private set; }

        public override decimal GetOrderAmount() {
            return this.RefundAmount;
        }

        public override IEnumerable<OrderPayment> GetOrderPayments() {
            return this._orderPayments;
        }

        /// <summary>
        /// Returns a fixed localized text instead of an order number.
        /// </summary>
        public override String GetOrderSN() {
            return "OrderSn为空".Localize();
        }

        public override Decimal GetOriginalAmount() {
            return this.RefundAmount;
        }

        /// <summary>
        /// The order-info, confirmation and pre-completion steps of this context succeed with an
        /// empty message on every call.
        /// </summary>
        public override Boolean InitOrderInfo(out String msg) {
            msg = String.Empty;
            return true;
        }

        public override Boolean OrderConfirmation(out String msg) {
            msg = String.Empty;
            return true;
        }

        public override Boolean OnCompletedBefore(out String msg) {
            msg = String.Empty;
            return true;
        }

        /// <summary>
        /// Exactly one selected refund method is required, otherwise a plain Exception is thrown.
        /// The first ticket payment it builds becomes RefundTicketPayment, which Refund passes on;
        /// if none is built the property keeps its earlier value, null on a new context.
        /// </summary>
        public override Boolean OnCompleted(out String msg) {
            msg = String.Empty;
            if (base.SelectedRefundMethods.Count() != 1) {
                throw new Exception();
            }
            foreach (var item in base.SelectedRefundMethods) {
                var orderPays = item.BuildTicketPayments();
                var orderPayment = orderPays == null ? null : orderPays.FirstOrDefault();
                if (orderPayment != null) {
                    this.RefundTicketPayment = orderPayment;
                }
            }
            return true;
        }
    }
}
