/*
 * Carries two uid filters for querying pending orders: table statuses and orders.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class QueryPendingOrderRequestModel
    {
        public IEnumerable<long> TableStatusUids { get; set; }
        public IEnumerable<long> PendingOrderUids { get; set; }
    }

}
