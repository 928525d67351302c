using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ProductOrder
{
    partial class TicketBuilderForProductOrder
    {
        /// <summary>
        /// The ticket's lines: one per item of the online order (the items the order service sent
        /// with the order info, else the kept order's items), at the item's price and amount, with
        /// the product of the till and the batches its quantity is taken from.
        /// </summary>
        bool BuildTicketItems(Ticket ticket, out IEnumerable<TicketItem> ticketItems, out string msg)
        {
            orderItems = onlineExtendInfo?.result?.productOrderItemList ?? order.orderItems ?? new List<SocketOrderItem>();
            var items = new List<TicketItem>();
            foreach (var item in orderItems)
            {
                var ticketItem = new TicketItem
                {
                    UId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew(),
                    TicketUId = ticket.UId,
                    ProductUId = item.ProductUid,
                    Name = item.ProductName,
                    Barcode = item.ProductBarcode,
                    SellPrice = item.ProductPrice,
                    Quantity = (decimal)item.ProductQuantity.GetValueOrDefault(),
                    TotalAmount = item.TotalAmount ?? item.ProductTotalAmount,
                    Datetime = ticket.Datetime,
                    Remark = item.Comment,
                    SdkProduct = ProductManager.GetProductByUId(item.ProductUid) ?? new Product { uId = item.ProductUid, name = item.ProductName },
                };
                if (!GetProductBatchCosts(ticketItem, item, out msg))
                {
                    ticketItems = null;
                    return false;
                }
                items.Add(ticketItem);
            }
            ticketItems = items;
            msg = string.Empty;
            return true;
        }
    }
}
