using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Members the till's own payment view models (PosTouch.ViewModels.Payments: the terminal, card-reader, coupon
    /// and staff-card payments) use on their base. Written from those callers.
    /// </summary>
    public partial class PaymentViewModel
    {
        /// <summary>
        /// Whether the payment went through: a paid or manually completed payment. Setting it records the outcome
        /// of the view model's own pay call in PayStatus (a failed call takes back a paid state).
        /// </summary>
        public bool Payed
        {
            get { return PayStatus == PayStatus.Paid || PayStatus == PayStatus.ManualCompleted; }
            set
            {
                if (value)
                {
                    PayStatus = PayStatus.Paid;
                }
                else if (PayStatus == PayStatus.Paid)
                {
                    PayStatus = PayStatus.Normal;
                }
                RaiseNotifyPropertyChanged(nameof(Payed));
            }
        }
        private bool _hasOpreate;

        /// <summary>The cashier is working on this payment (it was selected and its input panel opened).</summary>
        public bool HasOpreate
        {
            get { return _hasOpreate; }
            set { _hasOpreate = value; RaiseNotifyPropertyChanged(nameof(HasOpreate)); }
        }

        /// <summary>
        /// The cancel key of the payment's input panel: the panel closes and the page shows itself again in its
        /// operate area. The card-reader payments stop their reader first, the staff card leaves the payment.
        /// </summary>
        public virtual IViewCommand KeyboardCancelCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    HasOpreate = false;
                    PaymentPageViewModel.PaymentOpratePageData = PaymentPageViewModel;
                });
            }
        }
        private decimal _bookAmount;
        private string _detailContent;
        private string _paymentDetailContent;

        /// <summary>What the payment books of the order (the payment's BookAmount), shown on the payment line.</summary>
        public decimal BookAmount
        {
            get { return _bookAmount; }
            set { _bookAmount = value; RaiseNotifyPropertyChanged(nameof(BookAmount)); }
        }

        /// <summary>The amount text of the payment line (e.g. the booked amount as money).</summary>
        public string DetailContent
        {
            get { return _detailContent; }
            set { _detailContent = value; RaiseNotifyPropertyChanged(nameof(DetailContent)); }
        }

        /// <summary>The second line of the payment (coupon count, discount taken ...).</summary>
        public string PaymentDetailContent
        {
            get { return _paymentDetailContent; }
            set { _paymentDetailContent = value; RaiseNotifyPropertyChanged(nameof(PaymentDetailContent)); }
        }

        /// <summary>
        /// Whether the payment takes effect as soon as it is selected; a payment that needs its amount or coupons
        /// confirmed first (the coupon payments) turns it off.
        /// </summary>
        public bool EnableAutoComplete { get; set; } = true;

        /// <summary>Plain storage of the requested amount for a view model that keeps it outside the base's notification.</summary>
        protected decimal? requestPayAmount;
        /// <summary>
        /// Refunds the payment after it was paid (the order is given up): a payment with a call outside takes its
        /// refund back through its own refund call; one that is only recorded has nothing to give back.
        /// </summary>
        protected internal virtual bool DoRefund(out string msg)
        {
            msg = string.Empty;
            var callable = Payment as IPaymentCallable;
            if (callable == null)
            {
                return true;
            }
            var ok = callable.DoRefund(out msg);
            PayStatus = callable.PayStatus;
            return ok;
        }
    }
}
