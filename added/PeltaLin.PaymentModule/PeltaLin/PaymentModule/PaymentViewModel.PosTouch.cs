using PeltaLin.Core;
using PeltaLin.Domain.Objects;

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
    }
}
