using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static partial class ChineseFoodOrderDataTransfer
    {
        /// <summary>
        /// The orders of one table (the first order and the ones appended to it) merged into one ticket for its
        /// checkout: the first order's header, every order's lines, quantity and total summed, all the orders held.
        /// </summary>
        public static V_Ticket PretreatOrder(IEnumerable<PendingOrderExtend> pendingOrderExtends)
        {
            V_Ticket result = null;
            foreach (var extend in (pendingOrderExtends ?? Enumerable.Empty<PendingOrderExtend>()).Where(o => o != null && o.Order != null))
            {
                var ticket = ConvertPendingOrderExtendToVTicket(extend, null);
                if (result == null)
                {
                    result = ticket;
                    continue;
                }
                result.Items.AddRange(ticket.Items);
                result.Quantity += ticket.Quantity;
                result.TotalAmount += ticket.TotalAmount;
                result.hangOrderTempUids.Add(extend.Order.Uid);
            }
            return result ?? new V_Ticket { Items = new List<V_TicketItem>(), hangOrderTempUids = new List<long>() };
        }

        /// <summary>Copies of the lines (for a print made later, untouched by further edits of the order).</summary>
        public static List<PendingOrderItem> GetNewPendingOrderItems(IEnumerable<PendingOrderItem> items)
        {
            return (items ?? Enumerable.Empty<PendingOrderItem>()).Select(o => JsonHelper.ToObject<PendingOrderItem>(JsonHelper.ToJson(o))).ToList();
        }
    }
}
