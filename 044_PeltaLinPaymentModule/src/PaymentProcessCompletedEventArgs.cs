using System;
namespace PeltaLin.PaymentModule {
    /// <summary>
    ///     Event of payment process completed.
    /// </summary>
    public class PaymentProcessCompletedEventArgs : EventArgs {

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="paymentOperation">Payment operation.</param>
        /// <param name="isSuccess">Whether is executed succeeded.</param>
        public PaymentProcessCompletedEventArgs(PaymentOperation paymentOperation, bool isSuccess) {
            // Both properties have private setters, so these assignments are the only place they
            // are set, and handlers receive fixed values.
            CurrentPaymentOperation = paymentOperation;
            // IsSuccess reports the outcome of CurrentPaymentOperation only.
            IsSuccess = isSuccess;
        }

        /// <summary>
        ///     Current payment operation.
        /// </summary>
        public PaymentOperation CurrentPaymentOperation { get; private set; }

        /// <summary>
        ///     Get whether payment succeeded.
        /// </summary>
        public bool IsSuccess { get; private set; }
    }
}
