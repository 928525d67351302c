/*
 * Decides whether a report ticket counts toward the web takeaway statistics. A ticket must have a
 * web order number without "-" and must not be reversed, reversed for refund or abnormal. Delivery
 * ids 4, 5 and 9 always count. Id 7 counts only when the service confirms a platform order, and
 * every other id is excluded.
 */
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 网络外卖统计规则
    /// </summary>
    public static class WebOrderWaiMaiStatisticsPolicy
    {
        /// <summary>
        /// 是否应计入报表「网络外卖」统计
        /// </summary>
        /// <param name="ticket">订单</param>
        /// <param name="productOrderServices">商品/订单服务实现，用于判断平台订单，允许为空</param>
        /// <returns>是否应计入</returns>
        /// <remarks>
        /// :::info 口径说明
        /// 1. 有网络订单号且订单号不含「-」；
        /// 2. 非已退货、非异常状态；
        /// 3. 配送方式为 4、5 或 9 时计入；
        /// 4. 配送方式为 7 时，由服务判断是否为平台订单后决定是否计入。
        /// :::
        /// </remarks>
        public static bool ShouldInclude(ReportTicket ticket, IProductOrderServices productOrderServices)
        {
            // For example, an order number such as "A-1" is excluded before its state or delivery
            // id is checked.
            if (ticket == null
                || string.IsNullOrEmpty(ticket.WebOrderNO)
                || ticket.WebOrderNO.Contains("-")
                || ticket.OrderState == ReportOrderState.Reversed
                || ticket.OrderState == ReportOrderState.ReversedForRefund
                || ticket.OrderState == ReportOrderState.AbnormalState)
            {
                return false;
            }

            if (ticket.DeliveryId == 4 || ticket.DeliveryId == 5 || ticket.DeliveryId == 9)
                return true;

            // With delivery id 7 and no service supplied, the ticket is excluded rather than
            // guessed at.
            if (ticket.DeliveryId != 7 || productOrderServices == null)
                return false;

            // Only OrderSource is copied into the SocketOrder, so the service decides from the
            // source alone.
            return productOrderServices.IsPlatformOrder(new SocketOrder
            {
                OrderSource = ticket.OrderSource
            });
        }
    }
}
