using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    internal static partial class VTicketManager
    {
        /// <summary>
        /// The cart's ticket of a saved (or web-order) ticket and its lines: the ticket's amounts,
        /// web order, booking and table, and one cart line per ticket line with the till's product (a
        /// product the till lacks is made from the line), its price, discounts, tags and batches.
        /// </summary>
        internal static V_Ticket ConvertTicketToV(Ticket ticket, List<TicketItem> items)
        {
            var vTicket = new V_Ticket
            {
                Coupons = new List<PromotionCoupon>(),
                TotalAmount = ticket.TotalAmount,
                Peoples = ticket.Peoples,
                FromWebOrderNO = ticket.WebOrderNO,
                ReservationTime = ticket.ReservationTime,
                ReservationTel = ticket.ReservationTel,
                AppointmentUid = ticket.AppointmentUid,
                TabletNO = ticket.TabletNO,
                Remark = ticket.Remark,
            };
            vTicket.Items = (items ?? new List<TicketItem>()).Select(item => new V_TicketItem
            {
                ProductUId = item.ProductUId,
                BelongProduct = item.SdkProduct ?? ProductManager.GetProductByUId(item.ProductUId) ?? new Product(item.ProductUId, item.Name, item.SellPrice, item.CustomerPrice ?? 0),
                Name = item.Name,
                Quantity = item.Quantity,
                Price = item.SellPrice,
                PromotionalPrice = item.RealPrice,
                Discount = item.Discount,
                CustomerDiscount = item.CustomerDiscount,
                ManualDiscount = 100,
                PromotionRuleUId = item.PromotionRuleUId,
                GroupUId = item.GroupUId,
                Remark = item.Remark,
                Tags = item.ProductAttribute.ToObject<List<ProductAttribute>>(),
                GuiderList = item.saleGuiderList,
                batchCosts = item.batchCosts,
            }).ToList();
            vTicket.Quantity = vTicket.Items.Sum(o => o.Quantity);
            return vTicket;
        }
    }
}
