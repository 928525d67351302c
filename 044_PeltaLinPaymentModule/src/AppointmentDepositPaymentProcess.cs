/*
 * Reuses the store-order payment flow unchanged, except that the constructor turns off the
 * payment-completed dialog after the base setup has run.
 */
using PeltaLin.Domain;

namespace PeltaLin.PaymentModule
{
    class AppointmentDepositPaymentProcess : StoreOrderPaymentProcess
    {
        public AppointmentDepositPaymentProcess(PaymentPageViewModel paymentPageViewModel, Domain.Objects.PaymentCaculateContext context) :
            base(paymentPageViewModel, context)
        {
            ShowPaymentCompletedDialog = false;
        }
    }
}
