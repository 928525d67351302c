using System;
using System.Collections.Generic;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    internal static partial class VTicketManager
    {
        /// <summary>
        /// A ticket other than the cart (a table's order being moved) priced by the till's checkout for the
        /// customer, as the cart prices itself: its lines after the discounts, the order amount and the total
        /// quantity. When the checkout fails the ticket's own lines and amount are kept.
        /// </summary>
        internal static List<V_TicketItem> GetDiscountAfterResult(V_Ticket ticket, Customer customer, out decimal totalAmount, out decimal totalQuantity)
        {
            totalAmount = ticket?.TotalAmount ?? 0m;
            totalQuantity = ticket?.Quantity ?? 0m;
            if (ticket == null || ticket.Items == null || ticket.Items.Count == 0)
            {
                return ticket?.Items ?? new List<V_TicketItem>();
            }
            try
            {
                using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
                {
                    var request = new CheckoutRequestModel();
                    request.Reset(ticket, customer);
                    var response = new CheckoutService().Checkout(request);
                    if (response == null || response.Invalid())
                    {
                        return ticket.Items;
                    }
                    var items = response.GetShoppingcartItems(out totalQuantity);
                    totalAmount = response.GetOrderAmount();
                    return items;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("计算桌台订单优惠失败！", ex);
                return ticket.Items;
            }
        }
    }
}
