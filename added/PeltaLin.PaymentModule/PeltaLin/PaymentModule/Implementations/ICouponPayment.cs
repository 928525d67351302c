namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Marks a payment method that pays with coupons (common coupons, MeiTuan / ObbeVan "maidan"
    /// vouchers). Held in no part: written from the payment methods that declare it; no caller
    /// uses a member of it.
    /// </summary>
    public interface ICouponPayment
    {
    }
}
