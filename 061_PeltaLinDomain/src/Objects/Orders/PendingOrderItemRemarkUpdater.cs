/*
 * Replaces the remark of the first pending-order item whose Uid matches, and hands back the
 * previous remark. A null order, a null item list or no matching uid returns false and leaves
 * oldRemark null.
 */
using System.Linq;

namespace PeltaLin.Domain.Objects.Orders
{
    public static class PendingOrderItemRemarkUpdater
    {
        public static bool TryUpdate(PendingOrderExtend pendingOrderExtend, long itemUid, string remark,
            out string oldRemark)
        {
            oldRemark = null;
            var item = pendingOrderExtend?.Items?.FirstOrDefault(o => o.Uid == itemUid);
            if (item == null) return false;

            oldRemark = item.Remark;
            item.Remark = remark;
            return true;
        }
    }
}
