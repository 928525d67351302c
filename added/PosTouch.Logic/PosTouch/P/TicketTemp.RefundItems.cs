using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    partial class TicketTemp
    {
        /// <summary>
        /// The returned lines of a refund receipt (the refunded pending order's refund items), with
        /// no refund text of their own.
        /// </summary>
        internal void AddRefundContent(IEnumerable<PendingOrderRefundItem> refundItems)
        {
            AddRefundContent(null, refundItems);
        }
    }
}
