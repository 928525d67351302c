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
    }
}
