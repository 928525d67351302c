using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.DAL;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch
{
    /// <summary>
    /// What the web-order window (ProductOrder.frmProductOrder) asks of the web-order manager: the
    /// orders kept in posDB, the order's kitchen notice, the cloud's check before a checkout, and the
    /// conversion of an order and its items to a ticket.
    /// </summary>
    public static partial class SocketManager
    {
        /// <summary>The kept orders placed between the two times, the latest first.</summary>
        public static List<SocketOrder> GetSocketOrders(DateTime beginTime, DateTime endTime)
        {
            var table = DBHelper.GetDataSet("SELECT * FROM socketOrder WHERE datetime BETWEEN @beginTime AND @endTime ORDER BY datetime DESC",
                new SQLiteParameter("@beginTime", beginTime), new SQLiteParameter("@endTime", endTime));
            return table.ToObjects<SocketOrder>()?.ToList() ?? new List<SocketOrder>();
        }

        /// <summary>
        /// Sends all the order's items to the kitchen printers (the kitchen print controller, as the
        /// order's own kitchen ticket); a repeated notice (isRetry) prints as a reprint (补打单).
        /// </summary>
        public static void DoKitchenPrinter(SocketOrder order, bool isRetry)
        {
            if (order == null)
            {
                return;
            }
            var items = order.orderItems != null && order.orderItems.Count > 0 ? order.orderItems : SocketOrderItemManager.GetSocketOrderItemByOrderId(order.Id);
            List<TicketPayment> payments;
            var ticket = ConvertSocketOrderToTicket(new List<SocketOrder> { order }, out payments);
            var ticketItems = items.SelectMany(o => ConvertSocketOrderItemToTicketItemWithProductBatch(o, ticket.UId, ticket.Datetime, false)).ToList();
            new P.KitchenTicketController().AddToKitchenPrint(ticket, ticketItems, flag: isRetry ? (int)KitchenFlag.Reprint : (int)KitchenOrderState.Normal, socketOrder: order);
        }

        /// <summary>
        /// Asks the store's order service for the order before it is checked out: isExistOrder tells
        /// that the service has it complete (4) already. An order the service has voided (3) answers
        /// fail with that state (Result.State); an unanswered query answers its failure.
        /// </summary>
        internal static StoreJsonResult CheckSocketOrderStatus(Owner account, string orderNo, int? sourceType, out bool isExistOrder)
        {
            isExistOrder = false;
            var info = GetSocketOrderInfo(account, orderNo);
            if (info.Status != ResponseStatus.Success || info.result?.productOrder == null)
            {
                return new StoreJsonResult { Status = Status.fail, Messages = new[] { string.IsNullOrEmpty(info.Msg) ? "查询网单状态失败！" : info.Msg } };
            }
            var state = info.result.productOrder.State;
            if (state == ProductOrder.ProductOrderStateConstants.OrderDeleted)
            {
                return new StoreJsonResult { Status = Status.fail, Messages = new[] { "该网单已作废！" }, Result = new StoreJsonResult.Oper { State = state.ToString() } };
            }
            isExistOrder = state == ProductOrder.ProductOrderStateConstants.OrderComplated;
            return new StoreJsonResult { Status = Status.success, Result = new StoreJsonResult.Oper { State = state.ToString() } };
        }

        /// <summary>
        /// The sale ticket of the orders (see the two-argument form); dicPM, when given, names the
        /// payments to book instead of the orders' own (pay method name to amount).
        /// </summary>
        public static Ticket ConvertSocketOrderToTicket(List<SocketOrder> orders, out List<TicketPayment> payments, Dictionary<string, decimal> dicPM)
        {
            var ticket = ConvertSocketOrderToTicket(orders, out payments);
            if (ticket != null && dicPM != null)
            {
                payments = dicPM.Select(o => new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, o.Key, o.Value)).ToList();
            }
            return ticket;
        }

        /// <summary>
        /// The ticket line of the order's item, with the till's product (or one named like the item
        /// when the till has none) and, when setProductBatch, the batches its quantity is taken from.
        /// </summary>
        public static List<TicketItem> ConvertSocketOrderItemToTicketItemWithProductBatch(SocketOrderItem item, long ticketUId, DateTime datetime, bool setProductBatch = true)
        {
            var quantity = (decimal)item.ProductQuantity.GetValueOrDefault(1);
            var ticketItem = new TicketItem
            {
                UId = UIdGenerator.CreateNew(),
                TicketUId = ticketUId,
                OrderItemId = item.Id,
                ProductUId = item.ProductUid,
                Name = item.ProductName,
                Barcode = item.ProductBarcode,
                SellPrice = item.ProductPrice,
                RealPrice = quantity == 0 ? item.ProductPrice : (item.TotalAmount ?? item.ProductTotalAmount) / quantity,
                CustomerPrice = item.CustomerPrice,
                Quantity = quantity,
                TotalAmount = item.TotalAmount ?? item.ProductTotalAmount,
                TotalProfit = item.ProductTotalProfit,
                PromotionRuleUId = item.PromotionRuleUId,
                Datetime = datetime,
                Remark = item.Comment,
                ProductAttribute = item.GetProductAtrributeToJson(false),
                CartId = item.CartId,
                CartName = item.CartName,
                SdkProduct = ProductManager.GetProductByUId(item.ProductUid) ?? new Product(item.ProductUid, item.ProductName, item.ProductPrice, item.CustomerPrice),
            };
            if (setProductBatch)
            {
                ticketItem.batchCosts = ProductBatchManager.GetDefaultProductBatch(item.ProductUid, quantity, null);
            }
            return new List<TicketItem> { ticketItem };
        }
    }

    /// <summary>The items of the online orders kept in posDB (socketOrderItem).</summary>
    public static class SocketOrderItemManager
    {
        public static List<SocketOrderItem> GetSocketOrderItemByOrderId(long orderId)
        {
            return ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IProductOrderRepository>(false).GetSocketOrderItemsByOrderId(orderId)?.ToList() ?? new List<SocketOrderItem>();
        }
    }
}
