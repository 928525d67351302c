namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The page's payment method list model (its whitelist is read by the fast pay processes) the
    /// pre-scan process that pays with a code scanned into the amount box (RequestPayAmountTextBox).
    /// Written from their callers in this module; each is created when first asked for.
    /// </summary>
    public partial class PaymentPageViewModel
    {
        private PaymentMethodsViewModel _paymentMethodsViewModel;
        private PrescanThirdPayPosScanCodePaymentProcess _prescanThirdPayPosScanCodePaymentProcess;
        private ThirdPayPosScanCodePaymentProcess _thirdPayPosScanCodePaymentProcess;

        public PaymentMethodsViewModel PaymentMethodsViewModel => _paymentMethodsViewModel ?? (_paymentMethodsViewModel = new PaymentMethodsViewModel(this));

        internal PrescanThirdPayPosScanCodePaymentProcess PrescanThirdPayPosScanCodePaymentProcess => _prescanThirdPayPosScanCodePaymentProcess ?? (_prescanThirdPayPosScanCodePaymentProcess = new PrescanThirdPayPosScanCodePaymentProcess(this, Context));

        /// <summary>Paying with a payment code scanned at the till (the partial pay button starts it in partial pay mode).</summary>
        internal StoreOrderPaymentProcess ThirdPayPosScanCodePaymentProcess => _thirdPayPosScanCodePaymentProcess ?? (_thirdPayPosScanCodePaymentProcess = new ThirdPayPosScanCodePaymentProcess(this, Context));
    }
}
