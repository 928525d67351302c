// Stand-in for the server's discard-inventory threshold query (the per-product write-off limits a
// fresh store may not exceed). No part holds its service path, so the query answers that the
// service is not available; FirstSyncManager's threshold check then lets the write-off go on
// without limits, as it does for any failed query.
using System.Collections.Generic;
using PeltaLin.Domain.Services;

namespace PosTouch
{
    internal static class DiscardInventoryThresholdServices
    {
        internal static bool QueryDiscardInventoryThreshold(this IDiscardInventoryServices services, List<long> productUids,
            out Dictionary<long, decimal> thresholds, out string errorMessage)
        {
            thresholds = new Dictionary<long, decimal>();
            errorMessage = "报损阈值查询服务不可用";
            return false;
        }
    }
}
