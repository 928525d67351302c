using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.P
{
    /// <summary>
    /// Sends a sold ticket to the kitchen display (KDS): the ticket becomes a kitchen order with one
    /// product line per ticket line, saved where the kitchen display reads its orders (the kitchen order
    /// repository).
    /// </summary>
    internal class KitchenDisplayController : IDisposable
    {
        /// <returns>whether the kitchen order was saved (false without a kitchen order repository or ticket)</returns>
        public bool AddToKitchenPrint(Ticket ticket, IEnumerable<TicketItem> ticketItems, KitchenOrderState state)
        {
            var repository = ObjectsContainer.GetObject<IKitchenOrderRepository>(false);
            if (repository == null || ticket == null)
            {
                return false;
            }
            var dateTime = ticket.Datetime.ToString("yyyy-MM-dd HH:mm:ss");
            var order = new KitchenOrder
            {
                Uid = ticket.UId,
                OrderSn = ticket.Sn,
                WebOrderNo = ticket.WebOrderNO,
                NumberName = ticket.TabletNO,
                OrderDateTime = dateTime,
                OrderState = state,
                Remarks = ticket.Remark,
                CashierName = ticket.SdkCashier?.Name
            };
            var items = (ticketItems ?? Enumerable.Empty<TicketItem>()).Select(o => new KitchenProductItem
            {
                uid = o.UId,
                productUid = o.ProductUId,
                orderUid = ticket.UId,
                name = o.Name,
                price = o.SellPrice,
                PromotionalPrice = o.RealPrice,
                qty = o.Quantity,
                datetime = dateTime,
                remarks = o.Remark,
                barcode = o.Barcode
            }).ToList();
            return repository.AddKitchenOrder(order, new List<KitchenOrderPayment>(), items);
        }

        public void Dispose()
        {
        }
    }
}
