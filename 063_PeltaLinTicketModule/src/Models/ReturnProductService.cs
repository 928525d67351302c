/*
 * Loads a sold ticket item's ticket from the repository to answer two questions: whether the item
 * may be returned, and how much of its product earlier return tickets have already taken back.
 * Both reject a reversed ticket and items discounted by point exchange, but CanReturn answers
 * false where GetReturnedQuantity throws. Both throw when the item has no ticket UId or its ticket
 * is not stored.
 */
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 退货具体商品的服务
    /// </summary>
    internal class ReturnProductService
    {
        /// <summary>
        /// Resolved once per instance from the object container and shared by both methods.
        /// </summary>
        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

        /// <summary>
        /// Returns false for a reversed ticket or a point-exchange discount, and true otherwise.
        /// </summary>
        public bool CanReturn(TicketItem sellTicketItem)
        {
            if (sellTicketItem.TicketUId == 0)
            {
                throw new System.ArgumentException();
            }

            var ticket = _ticketRepository.GetByTicketUid(sellTicketItem.TicketUId);
            if (ticket == null)
            {
                throw new System.ArgumentException("未找到原单");
            }

            if (ticket.Reversed == 1)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(sellTicketItem.DiscountTypes))
            {
                // DiscountTypes holds a JSON list of discount type names, which are compared with
                // the enum names.
                var discounts = JsonHelper.ToObject<System.Collections.Generic.List<string>>(sellTicketItem.DiscountTypes);
                if (discounts.Contains(DiscountType.ExchangePoint.ToString()) ||
                    discounts.Contains(DiscountType.CustomerRewardExchangePoint.ToString()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Also rejects a zero quantity before any lookup, and throws instead of returning when the
        /// item is not returnable.
        /// </summary>
        public decimal GetReturnedQuantity(TicketItem sellTicketItem)
        {
            if (sellTicketItem.TicketUId == 0)
            {
                throw new System.ArgumentException("sellTicketItem.TicketUId");
            }
            if (sellTicketItem.Quantity == 0)
            {
                throw new System.ArgumentException("sellTicketItem.Quantity");
            }
            var ticket = _ticketRepository.GetByTicketUid(sellTicketItem.TicketUId);
            if (ticket == null)
            {
                throw new System.ArgumentException("未找到原单");
            }

            if (ticket.Reversed == 1)
            {
                throw new System.InvalidOperationException("不支持已退货或已反结账的单据");
            }

            if (!string.IsNullOrEmpty(sellTicketItem.DiscountTypes))
            {
                var discounts = JsonHelper.ToObject<System.Collections.Generic.List<string>>(sellTicketItem.DiscountTypes);
                if (discounts.Contains(DiscountType.ExchangePoint.ToString()) ||
                    discounts.Contains(DiscountType.CustomerRewardExchangePoint.ToString()))
                {
                    throw new System.ArgumentException("积分兑换的商品不允许退货");
                }
            }

            // Sums the positive quantities of lines with the same ProductUId across every return
            // ticket linked to the sale; e.g. returns holding 1 and 2 units of the product give 3.
            // Lines are matched by ProductUId, and no linked returns gives 0.
            var returnTicketUids = _ticketRepository.GetReturnTicketUidsBySellTicketUid(ticket.UId);
            if (returnTicketUids != null && returnTicketUids.Any())
            {
                decimal returnedQuantifies = 0;
                foreach (var returnTickerUid in returnTicketUids)
                {
                    // A missing item list for a return ticket counts as no items.
                    var returnTicketItems = _ticketRepository.GetTicketItemByTicketId(returnTickerUid) ?? new System.Collections.Generic.List<TicketItem>();
                    returnedQuantifies += returnTicketItems.Where(o => o.Quantity > 0)
                        .Where(o => o.ProductUId == sellTicketItem.ProductUId)?.Sum(o => o.Quantity) ?? 0;
                }
                return returnedQuantifies;
            }

            return 0;
        }
    }
}
