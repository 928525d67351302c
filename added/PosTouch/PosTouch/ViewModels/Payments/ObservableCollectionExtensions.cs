using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// List.RemoveAll for the payment page's observable lists (its selected payments), which the till's payment
    /// view models prune when the calculation context no longer holds a payment.
    /// </summary>
    internal static class ObservableCollectionExtensions
    {
        public static int RemoveAll<T>(this ObservableCollection<T> collection, Predicate<T> match)
        {
            var removed = collection.Where(o => match(o)).ToList();
            foreach (var item in removed)
            {
                collection.Remove(item);
            }
            return removed.Count;
        }
    }
}
