using System;

namespace PeltaLin.HostExtension.Objects
{
    public partial class TableStatus
    {
        /// <summary>
        /// The table group (the linked tables of one party); a table alone is its own group.
        /// </summary>
        public long GroupUid { get; set; }

        /// <summary>
        /// The business time the till stamped on the request that changes the table.
        /// </summary>
        public DateTime? BusiCreateDateTime { get; set; }
    }

    public partial class PendingOrder
    {
        /// <summary>
        /// The business time the till stamped on the request that adds or changes the order.
        /// </summary>
        public DateTime? BusiCreateDateTime { get; set; }
    }

    public partial class AddPendingOrderRequestModel
    {
        /// <summary>
        /// The table the order is put on (the till's table record, with its row version), sent with the
        /// order when the table changes with it (opening a table with its first order, a self-service
        /// order, a coupon order).
        /// </summary>
        public PeltaLin.Domain.Objects.TableStatus TableStatus { get; set; }
    }
}
