using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The table screens' conversions of a cart (V_Ticket) to a held order and back, over the held-order
    /// conversions of <see cref="PendingOrderDataTransfer"/>; a table's order takes its source (normal, booking,
    /// self-service ...) from the table status it stands on.
    /// </summary>
    public static partial class ChineseFoodOrderDataTransfer
    {
        public static PendingOrderExtend ConvertVTicketToPendingOrderExtend(V_Ticket ticket, TableStatus tableStatus, long orderUid, PendingOrderExtend oldPendingOrderExtend = null)
        {
            if (ticket == null)
            {
                return null;
            }
            return PendingOrderDataTransfer.ConvertVTicketToPendingOrderExtend(ticket, tableStatus, orderUid,
                tableStatus?.SourceType ?? PendingOrderSourceType.Normal,
                tableStatus?.SourceUid ?? 0L,
                tableStatus?.SourceNumber ?? string.Empty,
                oldPendingOrderExtend);
        }

        public static List<PendingOrderItem> ConvertVTicketItemsToPendingOrderItems(IEnumerable<V_TicketItem> ticketItems, long pendingOrderUid, PendingOrderExtend oldPendingOrderExtend = null)
        {
            return (ticketItems ?? Enumerable.Empty<V_TicketItem>())
                .Where(T => T != null)
                .Select(T =>
                {
                    var item = PendingOrderDataTransfer.ConvertVTicketItemToPendingOrderItem(pendingOrderUid, T, oldPendingOrderExtend);
                    // A line of a linked-table group's merged ticket keeps the tables' lines it stands for and its dish status.
                    if (T.LorroDorInfos != null)
                    {
                        item.LorroDorInfos = T.LorroDorInfos;
                        item.DishesStatus = T.DishesStatus;
                    }
                    return item;
                })
                .ToList();
        }

        public static V_TicketItem ConvertPendingOrderItemToVTicketItem(PendingOrderItem item, Product product)
        {
            return PendingOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(item, product);
        }

        /// <summary>
        /// The table's held order joined with the new cart: the held order's lines (with their batches) first,
        /// then the cart's lines; quantity and total are the sums of both. The cart's header (order uid, people,
        /// guiders, remark) is kept; without a held order the cart is returned as it is.
        /// </summary>
        public static V_Ticket AddOrderItems(PendingOrderExtend pendingOrderExtend, V_Ticket ticket, Customer customer, RestaurantTable table)
        {
            if (ticket == null || pendingOrderExtend == null || pendingOrderExtend.Order == null)
            {
                return ticket;
            }
            var heldTicket = ConvertPendingOrderExtendToVTicket(pendingOrderExtend, table);
            var heldItems = heldTicket?.Items ?? new List<V_TicketItem>();
            var newItems = ticket.Items ?? new List<V_TicketItem>();
            var newQuantity = ticket.Quantity;
            var newTotalAmount = ticket.TotalAmount;
            ticket.Items = heldItems.Concat(newItems).ToList();
            ticket.Quantity = (heldTicket?.Quantity ?? 0) + newQuantity;
            ticket.TotalAmount = (heldTicket?.TotalAmount ?? 0) + newTotalAmount;
            if (string.IsNullOrEmpty(ticket.Remark))
            {
                ticket.Remark = heldTicket?.Remark;
            }
            return ticket;
        }
    }
}
