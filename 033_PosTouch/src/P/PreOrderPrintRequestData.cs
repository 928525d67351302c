/*
 * Carries everything the POS screen passes to an integrated pre-order print: the pending order,
 * table or table status, customer, current ticket, payment state and discount figures. By default
 * it prints as a checkout slip titled "预结单" and requests a pre-order status update, unless the
 * caller overrides these flags.
 */
using PeltaLin.Domain.Objects;
using static PeltaLin.Domain.Objects.Ticket;
using System.Collections.Generic;

namespace PosTouch.P
{
    /// <summary>
    /// 预点单打印Pos界面的集成打印
    /// </summary>
    public class PreOrderPrintRequestData
    {
        public PendingOrderExtend PendingOrderExtend { get; set; }

        public RestaurantTable Table { get; set; }

        public string TableInfo { get; set; }

        public Customer Customer { get; set; }

        /// <summary>
        /// IsCheckout, Title and UpdatePreOrderStatus start with non-default values, so callers
        /// must explicitly clear them for non-checkout prints.
        /// </summary>
        public bool IsCheckout { get; set; } = true;

        public string Title { get; set; } = "预结单";

        public bool IsPaid { get; set; }

        public string Paymenthod { get; set; }

        public List<TicketDiscountDetail> DiscountDetails { get; set; }

        public decimal TotalDicount { get; set; }

        public decimal BalancePayment { get; set; }
        /// <summary>
        /// 已支付金额
        /// </summary>
        public decimal PartialPayment { get; set; }        

        /// <summary>
        /// 更新预点单状态
        /// </summary>
        public bool UpdatePreOrderStatus { get; set; } = true;
        /// <summary>
        /// 联台信息
        /// </summary>
        public string LorroDorTableInfo { get; set; }

        /// <summary>
        /// 当前订单对象
        /// </summary>
        public V_Ticket CurrentTicket { get; set; }
        //若不打印台号、人数等，则不需要传递桌台对象
        public TableStatus TableStatus { get; set; }
    }
}
