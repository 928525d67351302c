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

        /// <summary>
        /// A repriced ticket of an order back to that order: the same uid, line uids (the lines stay the table's
        /// lines, stored and linked under them), member, row version, group, guests, table, area and table
        /// session. Null when the ticket gives no order.
        /// </summary>
        public static PendingOrderExtend ConvertVTicketToSameOrder(V_Ticket ticket, TableStatus tableStatus, PendingOrderExtend pendingOrderExtend)
        {
            var order = pendingOrderExtend.Order;
            var result = ConvertVTicketToPendingOrderExtend(ticket, tableStatus, order.Uid, pendingOrderExtend);
            if (result == null || result.Order == null)
            {
                return null;
            }
            var items = result.Items.ToList();
            for (int i = 0; i < items.Count && i < ticket.Items.Count; i++)
            {
                if (ticket.Items[i].BelongHangOrderItemUId > 0)
                {
                    items[i].Uid = ticket.Items[i].BelongHangOrderItemUId;
                }
            }
            result.Items = items;
            result.Order.CustomerUid = order.CustomerUid;
            result.Order.RowVersion = order.RowVersion;
            result.Order.GroupUid = order.GroupUid;
            result.Order.PeopleCount = order.PeopleCount;
            result.Order.TableUid = order.TableUid;
            result.Order.RegionUid = order.RegionUid;
            result.Order.TableStatusUid = order.TableStatusUid;
            return result;
        }
    }
}
