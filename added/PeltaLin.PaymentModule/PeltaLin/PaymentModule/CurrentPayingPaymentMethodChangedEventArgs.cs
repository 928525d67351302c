using System;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment process moved on to the next payment method to pay (split payments pay one after the
    /// other); the pages follow the new one and stop following the old one. Written from its callers
    /// (IPaymentProcess, IMultiPayment, SinglePaymentPage, MultiPaymentPage).
    /// </summary>
    public class CurrentPayingPaymentMethodChangedEventArgs : EventArgs
    {
        public CurrentPayingPaymentMethodChangedEventArgs(ISinglePayment oldPaymentMethod, ISinglePayment currentPayingPaymentMethod)
        {
            OldPaymentMethod = oldPaymentMethod;
            CurrentPayingPaymentMethod = currentPayingPaymentMethod;
        }

        public ISinglePayment OldPaymentMethod { get; }

        public ISinglePayment CurrentPayingPaymentMethod { get; }
    }

    /// <summary>
    /// Cancelling the paid methods (leaving a split payment) moved on to the next method to cancel.
    /// Written from its caller (IMultiPayment).
    /// </summary>
    public class CurrentCancelingPaymentMethodChangedEventArgs : EventArgs
    {
        public CurrentCancelingPaymentMethodChangedEventArgs(ISinglePayment oldPaymentMethod, ISinglePayment currentCancelingPaymentMethod)
        {
            OldPaymentMethod = oldPaymentMethod;
            CurrentCancelingPaymentMethod = currentCancelingPaymentMethod;
        }

        public ISinglePayment OldPaymentMethod { get; }

        public ISinglePayment CurrentCancelingPaymentMethod { get; }
    }
}
