/*
 * Event data for a finished payment operation, holding the operation, a success flag and optional
 * extra data that may carry an exit transaction result.
 */
using System;

namespace PeltaLin.PaymentModule
{
    public class PaymentOperationCompletedEventArgs : EventArgs
    {
        public PaymentOperation CurrentPaymentOperation { get; private set; }

        public bool IsSuccess { get; private set; }

        public object ExtraData { get; private set; }

        public PaymentOperationCompletedEventArgs(PaymentOperation paymentOperation, bool isSuccess, object extraData = null)
        {
            this.CurrentPaymentOperation = paymentOperation;
            this.IsSuccess = isSuccess;
            this.ExtraData = extraData;
        }

        /// <summary>
        /// The as cast gives null when ExtraData is null or of another type, rather than throwing.
        /// </summary>
        public ExitTransactionResult TryGetExitTransactionResult()
        {
            return ExtraData as ExitTransactionResult;
        }
    }
}
