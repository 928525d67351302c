namespace PosCheckout
{
    public static class CheckoutKeyExtensions
    {
        /// <summary>
        /// The key's match data, or an empty string for a missing key.
        /// </summary>
        public static string ToMatchDataEx(this ICheckoutKey key)
        {
            return key == null ? string.Empty : key.ToMatchData();
        }
    }
}
