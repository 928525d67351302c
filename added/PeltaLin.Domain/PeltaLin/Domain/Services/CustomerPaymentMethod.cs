namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// The member's own payment methods by pay method code (held in no part; named by the payment
    /// module's FastPaymentProcess, which checks the stored value card against the page's whitelist).
    /// The value is the code the stored value card payment declares (StoreValueCardPayment.PAYCODE).
    /// </summary>
    public enum CustomerPaymentMethod
    {
        /// <summary>储值卡</summary>
        StoredValueCard = 2,
    }
}
