/*
 * Identifies a table, its status and its pending order, with row versions for both. These
 * properties satisfy the two stock-occupation interfaces.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    public class TableRowModel : IProductStockOccupateableWithPendingOrderUId, IProductStockOccupateable
    {
        public long TableUid { get; set; }
        public long TableStatusUid { get; set; }
        public long TableStatusRowVersion { get; set; }
        public long PendingOrderUid { get; set; }
        public long PendingOrderRowVersion { get; set; }

        public bool IsUseInventoryLock { get; set; }
    }
}
