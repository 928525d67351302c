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

        /// <summary>
        /// The match data of every key in order, joined with ";"; an empty string for a missing or
        /// empty list (two lists match when these texts are equal).
        /// </summary>
        public static string ToMatchDatasEx<T>(this System.Collections.Generic.IEnumerable<T> keys) where T : ICheckoutKey
        {
            return keys == null ? string.Empty : string.Join(";", System.Linq.Enumerable.Select(keys, k => k.ToMatchDataEx()));
        }
    }
}
