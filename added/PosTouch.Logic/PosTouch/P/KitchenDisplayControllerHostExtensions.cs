using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.P
{
    /// <summary>
    /// The kitchen display (KDS) sends of the host's kitchen print service: a ticket of an online
    /// order (its order number taken from the online order), and a pending table order with the
    /// table text shown on the display. Each becomes a kitchen order saved where the display reads
    /// its orders, as KitchenDisplayController saves a ticket.
    /// </summary>
    internal static class KitchenDisplayControllerHostExtensions
    {
        public static void AddToKitchenPrint(this KitchenDisplayController controller, Ticket ticket, IEnumerable<TicketItem> ticketItems, KitchenOrderState state, SocketOrder socketOrder)
        {
            if (ticket != null && socketOrder != null && string.IsNullOrEmpty(ticket.WebOrderNO))
            {
                ticket.WebOrderNO = socketOrder.OrderNO;
            }
            controller.AddToKitchenPrint(ticket, ticketItems, state);
        }

        public static void AddToKitchenPrint(this KitchenDisplayController controller, PendingOrder pendingOrder, List<PendingOrderItem> items, KitchenOrderState state, string tableInfo)
        {
            var repository = ObjectsContainer.GetObject<IKitchenOrderRepository>(false);
            if (repository == null || pendingOrder == null)
            {
                return;
            }
            var dateTime = pendingOrder.CreatedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            var order = new KitchenOrder
            {
                Uid = pendingOrder.Uid,
                OrderSn = pendingOrder.OrderNo > 0 ? pendingOrder.OrderNo.ToString() : pendingOrder.Uid.ToString(),
                WebOrderNo = pendingOrder.SourceNumber,
                NumberName = tableInfo,
                OrderDateTime = dateTime,
                OrderState = state,
                Remarks = pendingOrder.Remark
            };
            var kitchenItems = (items ?? new List<PendingOrderItem>()).Select(o => new KitchenProductItem
            {
                uid = o.Uid,
                productUid = o.ProductUid,
                orderUid = pendingOrder.Uid,
                name = o.ProductName,
                price = o.SellPrice,
                PromotionalPrice = o.PromotionalPrice,
                qty = o.Quantity,
                datetime = dateTime,
                remarks = o.Remark,
                barcode = o.Barcode
            }).ToList();
            repository.AddKitchenOrder(order, new List<KitchenOrderPayment>(), kitchenItems);
        }
    }
}
