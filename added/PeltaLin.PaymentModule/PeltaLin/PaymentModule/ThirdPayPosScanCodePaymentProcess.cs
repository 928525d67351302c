namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying the order with a customer's payment code scanned at the till (held in no part; named by
    /// PartialPayPaymentProcessCommand, which starts it instead of the plain partial payment when it is
    /// in partial pay mode and can run). The fast pay process it derives from pays with ScanCode.
    /// </summary>
    internal class ThirdPayPosScanCodePaymentProcess : FastPaymentProcess
    {
        public ThirdPayPosScanCodePaymentProcess(PaymentPageViewModel paymentPageViewModel, Domain.Objects.PaymentCaculateContext context)
            : base(paymentPageViewModel, context)
        {
        }
    }
}
