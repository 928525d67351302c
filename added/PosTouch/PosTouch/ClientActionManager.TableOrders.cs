using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch
{
    /// <summary>
    /// What a table's order needs from the host outside the order screen (recovering coupon lines, seating a
    /// booking): opening the table and holding a cart on it.
    /// </summary>
    public static partial class ClientActionManager
    {
        /// <summary>
        /// Opens a table on the host (ActionCodes.KaiTai): the request's table fields come from its status when
        /// not given; isPrepare marks a pre-order table. False with the host's message when it refused.
        /// </summary>
        public static bool DoKaiTai(KaiTaiRequestModel request, bool isPrepare, out string msg)
        {
            msg = string.Empty;
            if (request == null || request.Status == null)
            {
                msg = "开台数据异常".Localize();
                return false;
            }
            var status = request.Status;
            status.IsPrepare = isPrepare;
            if (request.Uid == 0) request.Uid = status.Uid;
            if (request.TableUid == 0) request.TableUid = status.TableUid;
            if (request.RegionUid == 0) request.RegionUid = status.RegionUid;
            if (request.CashierUid == 0) request.CashierUid = status.CashierUid;
            if (request.PeopleCount == 0) request.PeopleCount = status.PeopleCount;
            if (string.IsNullOrEmpty(request.Guiders)) request.Guiders = status.Guiders;
            return BaseClientAction.SendAndCheckResponse(ActionCodes.KaiTai, request, out msg);
        }

        /// <summary>
        /// Holds the cart on the table (ActionCodes.AddPendingOrder): when the table's order already exists
        /// (same order uid) the cart's lines are added to it, else the cart is a new order under the given uid.
        /// False with the host's message when it refused.
        /// </summary>
        public static bool DoPendingOrder(PendingOrderRequestData data, out string msg)
        {
            msg = string.Empty;
            if (data == null || data.Ticket == null || data.TableStatus == null)
            {
                msg = "挂单数据异常".Localize();
                return false;
            }
            PendingOrderExtend oldOrder = null;
            if (data.PendingOrderUid > 0)
            {
                oldOrder = ObjectsContainer.GetObject<IPendingOrderRepository>(false)?.GetPendinOrderByUid(data.PendingOrderUid);
            }
            var ticket = data.Ticket;
            var payments = ticket.Payments?.ToList();
            if (oldOrder != null && oldOrder.Order != null)
            {
                ticket = ChineseFoodOrderDataTransfer.AddOrderItems(oldOrder, ticket, data.Customer, data.Table);
            }
            var orderExtend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(ticket, data.TableStatus, data.PendingOrderUid, oldOrder);
            if (orderExtend == null || orderExtend.Order == null)
            {
                msg = "挂单数据异常".Localize();
                return false;
            }
            orderExtend.Order.GroupUid = data.TableStatus.GroupUid;
            if (data.Customer != null && data.Customer.UId > 0)
            {
                orderExtend.Order.CustomerUid = data.Customer.UId;
            }
            var orderPayments = ChineseFoodOrderDataTransfer.ConvertTicketPaymentsToPendingOrderPayments(orderExtend.Order.Uid, payments);
            var request = new AddPendingOrderRequestModel
            {
                Order = orderExtend.Order.ToHostRecord(),
                OrderItems = orderExtend.Items.ToHostRecords(),
                Payments = orderPayments.ToHostRecords(),
                TableStatus = data.TableStatus,
                IsUseInventoryLock = PosClientContext.IsUseInventoryLock
            };
            return BaseClientAction.SendAndCheckResponse(ActionCodes.AddPendingOrder, request, out msg);
        }
    }

    /// <summary>
    /// A cart to hold on a table (ClientActionManager.DoPendingOrder): the table, its status, the order uid it is
    /// held under (the table's order to add to, or a new one) and its customer. SkipAdditionalCharges: no seat or
    /// service charge is added to it (none is added here).
    /// </summary>
    public class PendingOrderRequestData
    {
        public V_Ticket Ticket { get; set; }

        public Customer Customer { get; set; }

        public TableStatus TableStatus { get; set; }

        public long PendingOrderUid { get; set; }

        public RestaurantTable Table { get; set; }

        public string TableInfo { get; set; }

        public bool SkipAdditionalCharges { get; set; }
    }
}
