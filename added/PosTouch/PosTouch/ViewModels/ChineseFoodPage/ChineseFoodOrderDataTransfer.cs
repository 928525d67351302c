using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// Conversions between a table's cart (V_Ticket) and its held order on the host (pending order and its
    /// lines and payments).
    /// </summary>
    public static partial class ChineseFoodOrderDataTransfer
    {
        /// <summary>
        /// The cart's payments as payments of the held order (one per payment, same uid); empty when there
        /// are none.
        /// </summary>
        public static IEnumerable<PendingOrderPayment> ConvertTicketPaymentsToPendingOrderPayments(long pendingOrderUid, IEnumerable<TicketPayment> ticketPayments)
        {
            int userId;
            int.TryParse(SecurityContext.Account?.UserId, out userId);
            var now = DateTime.Now;
            return (ticketPayments ?? Enumerable.Empty<TicketPayment>())
                .Where(o => o != null)
                .Select(o => new PendingOrderPayment
                {
                    Uid = o.UId,
                    UserId = userId,
                    PendingOrderUid = pendingOrderUid,
                    PaymentId = o.PaymentId.ToString(),
                    PayMethod = o.PayMethod,
                    PayMethodCode = o.PayMethodCode ?? 0,
                    PayMethodCaption = o.PayMethodName,
                    Amount = o.Amount,
                    ChangeAmount = o.Change,
                    LocalOrderNo = o.localOrderNo,
                    ExtenalOrderNo = o.externalOrderNo,
                    CreatedDateTime = now,
                    UpdatedDateTime = now
                })
                .ToList();
        }
    
        /// <summary>
        /// A table's held order as its cart (V_Ticket): header from the held order, lines through the pending-order
        /// service's line conversion; null without an order header. The total is the held order's, not recomputed.
        /// </summary>
        public static V_Ticket ConvertPendingOrderExtendToVTicket(PendingOrderExtend pendingOrderExtend, RestaurantTable table)
        {
            if (pendingOrderExtend == null || pendingOrderExtend.Order == null)
            {
                return null;
            }
            var pendingOrder = pendingOrderExtend.Order;
            var ticket = new V_Ticket
            {
                Quantity = pendingOrder.Quantity,
                Discount = pendingOrder.Discount,
                Peoples = pendingOrder.PeopleCount,
                Remark = pendingOrder.Remark,
                saleGuiderList = string.IsNullOrEmpty(pendingOrder.Guiders) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<SaleGuider>>(pendingOrder.Guiders),
                TableUId = pendingOrder.TableUid,
                TabletNO = table?.Name,
                hangOrderTempUids = new List<long> { pendingOrder.Uid },
                Deposit = pendingOrder.Deposit
            };
            ticket.Items = new List<V_TicketItem>();
            if (pendingOrderExtend.Items != null && pendingOrderExtend.Items.Any())
            {
                var items = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Services.IPendingOrderServices>().ConvertPendingOrderItemToVTicketItem(pendingOrderExtend.Items.ToList());
                if (items != null)
                {
                    ticket.Items.AddRange(items);
                }
            }
            ticket.TotalAmount = pendingOrder.TotalAmount;
            return ticket;
        }
}
}
