using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The states of an online order (socket order) the till's web-order code names; their numbers
    /// are those of the product-order flow (ProductOrder.ProductOrderStateConstants).
    /// </summary>
    public static class SocketOrderState
    {
        /// <summary>Received from the server, not yet accepted (OrderDataReceived).</summary>
        public const int RECEIVE = 1;
        /// <summary>Cancelled (the flow's voided state, OrderDeleted).</summary>
        public const int CANCEL = 3;
        /// <summary>Accepted, waiting for production and dispatch (OrderWaitingDispatch).</summary>
        public const int WAITING_DISPATCH = 8;
        /// <summary>The status an accepted order has in the product-order status store (in production).</summary>
        public const int PRODUCTION = 5;
    }

    /// <summary>
    /// The web-order manager: the online orders (socket orders) the till keeps in posDB's
    /// socketOrder tables, their state changes, and the calls of the store's order service
    /// (shipping, order info, preparing) and the kitchen print the web-order notices start.
    /// </summary>
    public static partial class SocketManager
    {
        /// <summary>The steps of an order the sync notices start again (WinProductOrder.ExecWork).</summary>
        public static readonly WebOrderWorker WinProductOrder = new WebOrderWorker();

        /// <summary>The order of the order number with its items and payments, or null.</summary>
        public static SocketOrder GetSocketOrderByOrderNo(string orderNo)
        {
            return SocketOrderServiceBase.GetSocketOrderByOrderNo(orderNo);
        }

        /// <summary>The order whose delivery (logistics order) has the uid, or null (uid 0 finds none).</summary>
        public static SocketOrder GetSocketOrderByLogisticsOrderUid(long logisticsOrderUid)
        {
            if (logisticsOrderUid == 0)
            {
                return null;
            }
            using (var reader = DBHelper.GetReader("SELECT orderNo FROM socketOrder WHERE logisticsOrderUid = @logisticsOrderUid ORDER BY id DESC LIMIT 1",
                new SQLiteParameter("@logisticsOrderUid", logisticsOrderUid)))
            {
                if (reader.Read() && reader[0] != DBNull.Value)
                {
                    return GetSocketOrderByOrderNo(Convert.ToString(reader[0]));
                }
            }
            return null;
        }

        /// <summary>Sets the state of the kept order (socketOrder.state); false when no order has the number.</summary>
        public static bool ModifySocketOrderState(string orderNo, int state)
        {
            return DBHelper.ExecuteCommand("UPDATE socketOrder SET state = @state WHERE orderNo = @orderNo",
                new SQLiteParameter("@state", state), new SQLiteParameter("@orderNo", orderNo)) > 0;
        }

        /// <summary>Sets the delivery (logistics order uid and type) of the kept order.</summary>
        public static bool ModifySocketOrderLogisticsOrderUid(string orderNo, long logisticsOrderUid, int logisticsOrderType)
        {
            return DBHelper.ExecuteCommand("UPDATE socketOrder SET logisticsOrderUid = @logisticsOrderUid, logisticsOrderType = @logisticsOrderType WHERE orderNo = @orderNo",
                new SQLiteParameter("@logisticsOrderUid", logisticsOrderUid), new SQLiteParameter("@logisticsOrderType", logisticsOrderType),
                new SQLiteParameter("@orderNo", orderNo)) > 0;
        }

        /// <summary>Marks the kept order (by id) as sent to the kitchen (1) or not (0).</summary>
        public static bool ModifySocketOrderIsKitchen(long orderId, int isKitchen)
        {
            return DBHelper.ExecuteCommand("UPDATE socketOrder SET isKitchen = @isKitchen WHERE id = @id",
                new SQLiteParameter("@isKitchen", isKitchen), new SQLiteParameter("@id", orderId)) > 0;
        }

        /// <summary>Tells the store's order service that the order is shipped (RemoteServicePaths.OrderShipping).</summary>
        public static ApiResult Ship(Owner account, string orderNo, int? sourceType)
        {
            return OrderServiceRequest(RemoteServicePaths.OrderShipping, orderNo, "网单发货");
        }

        /// <summary>Tells the store's order service that the order is being prepared (RemoteServicePaths.PrepareOrder).</summary>
        public static ApiResult PrepareOrder(Owner account, string orderNo)
        {
            return OrderServiceRequest(RemoteServicePaths.PrepareOrder, orderNo, "网单备餐");
        }

        /// <summary>The order with its items as the store's order service holds it (IProductOrderServices.QueryProductOrderInfoForClient).</summary>
        public static QueryProductOrderInfo GetSocketOrderInfo(Owner account, string orderNo)
        {
            SocketOrderInfo info;
            string msg;
            var ok = ObjectsContainer.GetObject<IProductOrderServices>(false).QueryProductOrderInfoForClient(orderNo, out info, out msg);
            return new QueryProductOrderInfo { Status = ok ? ResponseStatus.Success : ResponseStatus.Fail, Msg = msg, result = info };
        }

        private static ApiResult OrderServiceRequest(string apiPath, string orderNo, string action)
        {
            try
            {
                Delegate cancel = null;
                var result = ObjectsContainer.GetObject<IStoreApiServices>(false)
                    .DoOrderApiRequest<OrderServiceRequestModel, ApiResult>(apiPath, new OrderServiceRequestModel { orderNo = orderNo }, 30 * 1000, ref cancel);
                return result ?? new ApiResult { Status = ResponseStatus.Fail, Msg = action + "失败，返回数据异常！" };
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(action + "出错：" + orderNo, ex);
                return new ApiResult { Status = ResponseStatus.Error, Msg = ex.Message };
            }
        }

        /// <summary>
        /// The sale ticket of the orders (one ticket: the first order's number, time and customer
        /// data, the amounts of all) and, in payments, the orders' payments.
        /// </summary>
        public static Ticket ConvertSocketOrderToTicket(List<SocketOrder> orders, out List<TicketPayment> payments)
        {
            payments = new List<TicketPayment>();
            if (orders == null || orders.Count == 0)
            {
                return null;
            }
            var order = orders[0];
            var ticket = new Ticket
            {
                UId = UIdGenerator.CreateNew(),
                Sn = order.OrderNO,
                WebOrderNO = order.OrderNO,
                Datetime = order.Datetime == default(DateTime) ? DateTime.Now : order.Datetime,
                TotalAmount = orders.Sum(o => o.TotalAmount),
                Discount = order.Discount,
                Remark = order.Comment,
                daySeq = order.daySeq,
                ReservationTime = order.ReservationTime,
            };
            foreach (var pay in orders.Where(o => o.OrderPayinfos != null).SelectMany(o => o.OrderPayinfos))
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, pay.payMethodName, pay.payMethodCode, pay.payAmount, 0));
            }
            return ticket;
        }

        /// <summary>The ticket lines of the order's items (all the order's items when items is null).</summary>
        public static List<TicketItem> ConvertSocketOrderItemsToTicketItems(SocketOrder order, IEnumerable<SocketOrderItem> items, Ticket ticket)
        {
            return (items ?? order.orderItems ?? new List<SocketOrderItem>()).Select(item => new TicketItem
            {
                UId = UIdGenerator.CreateNew(),
                TicketUId = ticket.UId,
                ProductUId = item.ProductUid,
                Name = item.ProductName,
                Barcode = item.ProductBarcode,
                SellPrice = item.ProductPrice,
                Quantity = (decimal)(item.ProductQuantity ?? 0),
                TotalAmount = item.TotalAmount ?? item.ProductTotalAmount,
                Datetime = ticket.Datetime,
                Remark = item.Comment,
            }).ToList();
        }

        /// <summary>
        /// Sends the order's items (all when items is null) to the kitchen print and the KDS, marked
        /// with the kitchen state (new order, meal number, label, waiting to complete ...).
        /// </summary>
        public static void DoKDSPrinter(SocketOrder order, IEnumerable<SocketOrderItem> items, KitchenOrderState state)
        {
            if (order == null)
            {
                return;
            }
            List<TicketPayment> payments;
            var ticket = ConvertSocketOrderToTicket(new List<SocketOrder> { order }, out payments);
            var ticketItems = ConvertSocketOrderItemsToTicketItems(order, items, ticket);
            new PosTouch.P.KitchenTicketController().AddToKitchenPrint(ticket, ticketItems, flag: (int)state, socketOrder: order);
        }
    }

    /// <summary>
    /// The steps of one online order that the web-order notices run again: "receive" (accept the
    /// order at the store's order service and keep it accepted), "kitchen" (tell the service the
    /// order is prepared and mark it sent to the kitchen), "dispatchingCheck" and "cashier" (hand
    /// the order to the automatic flow, IProductOrderProcessor, which the web-order module maps).
    /// </summary>
    public class WebOrderWorker
    {
        public bool ExecWork(SocketOrder order, string workType, bool showMessage = true)
        {
            if (order == null || string.IsNullOrEmpty(order.OrderNO))
            {
                return false;
            }
            string msg = string.Empty;
            bool ok;
            switch (workType)
            {
                case "receive":
                    ok = Receive(order, out msg);
                    break;
                case "kitchen":
                    var result = SocketManager.PrepareOrder(SecurityContext.Account, order.OrderNO);
                    ok = result.Status == ResponseStatus.Success;
                    msg = result.Msg;
                    if (ok)
                    {
                        order.IsKitchen = 1;
                        SocketManager.ModifySocketOrderIsKitchen(order.Id, 1);
                    }
                    break;
                case "dispatchingCheck":
                case "cashier":
                    var processor = ObjectsContainer.GetObject<IProductOrderProcessor>(false);
                    ok = processor != null;
                    if (ok)
                    {
                        processor.Add(order.OrderNO);
                    }
                    else
                    {
                        msg = "网单自动流程未启用";
                    }
                    break;
                default:
                    msg = "未知的网单操作：" + workType;
                    ok = false;
                    break;
            }
            if (!ok)
            {
                LoggerFactory.GetLogger().Info(string.Format("网单 {0} {1} 未完成：{2}", order.OrderNO, workType, msg));
                if (showMessage && !string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.ShowNotice("webOrder_" + order.OrderNO, msg, "网单提醒", NoticeIconType.SocketOrderNotice, MessageNoticeType.WebOrder, null, false, false);
                }
            }
            return ok;
        }

        private static bool Receive(SocketOrder order, out string msg)
        {
            msg = string.Empty;
            if (order.State != SocketOrderState.RECEIVE)
            {
                return true;
            }
            string state;
            if (!ObjectsContainer.GetObject<IProductOrderServices>(false).OrderReceived(order.OrderNO, out state, out msg))
            {
                return false;
            }
            order.State = SocketOrderState.WAITING_DISPATCH;
            SocketManager.ModifySocketOrderState(order.OrderNO, order.State);
            ObjectsContainer.GetObject<IProductOrderRepository>(false).ModifyStatusByProductOrderUid(new ProductOrderStatus
            {
                OrderNo = order.OrderNO,
                Status = SocketOrderState.PRODUCTION
            });
            return true;
        }
    }
}
