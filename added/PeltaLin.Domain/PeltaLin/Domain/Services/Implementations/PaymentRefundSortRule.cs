using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The order in which a store ticket's payments are refunded (StoreTicketRefundChannel): by the
    /// payments' own priority (IPayment.CaculatePriority, the order they are worked out in), then by
    /// their display order.
    /// </summary>
    internal class PaymentRefundSortRule : IComparer<IPayment>
    {
        public int Compare(IPayment x, IPayment y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            int result = x.CaculatePriority.CompareTo(y.CaculatePriority);
            return result != 0 ? result : x.ShowSortNumber.CompareTo(y.ShowSortNumber);
        }
    }
}
