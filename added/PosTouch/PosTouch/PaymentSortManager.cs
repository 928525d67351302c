using System.Collections.Generic;
using System.Linq;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The pay methods a checkout window offers, in the store's order (paymentSort). Held in no part;
    /// written from its callers (frmCashierDepositBaking).
    /// </summary>
    internal static class PaymentSortManager
    {
        /// <summary>
        /// The store's pay methods for a checkout scene (1: taking a deposit; no part says how scenes
        /// differ, so each gets the store's list); without the hidden ones (state 1) when withoutHidden.
        /// </summary>
        internal static List<PaymentSort> InitializationPayment(int payScene, bool withoutHidden)
        {
            var sorts = PaymentSortService.GetAllPaymentSort() ?? new List<PaymentSort>();
            if (withoutHidden)
            {
                sorts = sorts.Where(t => t.State != 1).ToList();
            }
            return sorts;
        }
    }

    /// <summary>
    /// The pay methods a checkout window shows, kept while it is open so a pay-method button (its Tag
    /// is the method's id) finds its method. Held in no part; written from its callers.
    /// </summary>
    internal static class PaymentAdapter
    {
        private static List<PaymentSort> paymentSorts = new List<PaymentSort>();

        internal static void SetPaymentSort(List<PaymentSort> sorts)
        {
            paymentSorts = sorts ?? new List<PaymentSort>();
        }

        /// <summary>The shown pay method of that id (null when none).</summary>
        internal static PaymentSort GetPaymentSort(string id)
        {
            return paymentSorts.FirstOrDefault(t => t.Id == id);
        }
    }
}
