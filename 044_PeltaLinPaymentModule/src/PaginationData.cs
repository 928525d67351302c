/*
 * Carries one page of items together with a nullable page size and total count.
 */
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    public class PaginationData<T>
    {
        public IEnumerable<T> CurrentPageItemsSource { get; set; }
        public int? PageSize { get; set; }
        public int? Total { get; set; }
    }
}
