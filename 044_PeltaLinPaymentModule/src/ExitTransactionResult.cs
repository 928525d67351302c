/*
 * Carries the outcome of an exit transaction: its payments, nullable success, abort and abnormal
 * flags, a refund value, a message and the chosen exit mode.
 */
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    public class ExitTransactionResult
    {
        public bool? IsAbnormal { get; set; } = false;
        public ExitTransactionResult(IEnumerable<ISinglePayment> payments)
        {
            this.Payments = payments;
        }
        public bool IsCashierSelectExitMode { get; set; }

        public ExitModes? CurrentExitMode { get; set; }

        /// <summary>
        /// A null payment result counts as success unless IsAborted or IsAbnormal is true;
        /// otherwise only a payment result of true succeeds. For example, null with IsAborted true
        /// gives false.
        /// </summary>
        public bool IsExitSuccessful => IsPaymentSuccessful == null && IsAborted != true && IsAbnormal != true
                                 ? true
                                 : IsPaymentSuccessful == true;

        public int? NeedRefund { get; set; }

        public bool? IsPaymentSuccessful { get; set; }

        public bool? IsAborted { get; set; }

        public string Message { get; set; }

        public IEnumerable<ISinglePayment> Payments { get; private set; }

        public enum ExitModes
        {
            NotRefund = 0,
            AlwayRefund = 1,
            CompletePaymentManually = 2
        }
    }
}
