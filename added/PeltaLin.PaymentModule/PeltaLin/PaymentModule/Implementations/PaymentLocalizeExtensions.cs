namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Translation for the texts a payment method writes (this.Localize("text") and
    /// this.Localize("Key_...", "default text")), in the module's category "PeltaLin.PaymentModule"
    /// that the payment methods use. Held in no part: written from its callers.
    /// </summary>
    internal static class PaymentLocalizeExtensions
    {
        public static string Localize(this BasePayment payment, string key, string defaultText = null)
        {
            return LocalizeExtensions.Localize(key, "PeltaLin.PaymentModule", defaultText);
        }
    }
}
