/*
 * Holds the values gathered for printing a pending order: the order, table and customer, payment
 * and discount figures, the current ticket and table status. It only stores data and has no logic
 * of its own.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class PreOrderPrintRequestData
    {
        public PendingOrderExtend PendingOrderExtend { get; set; }
        public RestaurantTable Table { get; set; }
        public string TableInfo { get; set; }
        public Customer Customer { get; set; }
        /// <summary>
        /// IsCheckout starts as true, so a caller that wants any other print must set it to false.
        /// </summary>
        public bool IsCheckout { get; set; } = true;
        public bool IsPaid { get; set; }
        public string Paymenthod { get; set; }
        public List<PeltaLin.Domain.Objects.Ticket.TicketDiscountDetail> DiscountDetails { get; set; }
        public decimal TotalDicount { get; set; }
        public decimal BalancePayment { get; set; }
        public string LorroDorTableInfo { get; set; }

        public V_Ticket CurrentTicket
        {
            get;
            set;
        }

        public TableStatus TableStatus
        {
            get;
            set;
        }
    }
}
