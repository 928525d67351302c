namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Pay method codes of the card payments (held in no part; named by PaymentMethodsView3's usage
    /// counters). Each value is the code the payment class declares: ShoppingCardPayment.PAYCODE (the
    /// shopping card, a virtual currency) and PrepaidCardPayment.PAYCODE.
    /// </summary>
    public enum BasePaymentType
    {
        /// <summary>购物卡</summary>
        VirtualCurrency = 19,
        /// <summary>储值卡（预付卡）</summary>
        PrepaidCard = 48,
    }
}
