using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// What one page of the restaurant floor is built from, read in batched queries: the tables and their
    /// statuses, the orders with their payments and coupons, refund tickets, served-dish counts, tables whose
    /// dishes are overdue, service bells, table locks and the business hours (for bookings). Every list is
    /// empty, never null, when there is nothing.
    /// </summary>
    public class TableData
    {
        public IEnumerable<RestaurantTable> Tables { get; set; } = new List<RestaurantTable>();
        public IEnumerable<TableStatus> Statuses { get; set; } = new List<TableStatus>();
        public IEnumerable<PaidTableStatus> PaidStatuses { get; set; } = new List<PaidTableStatus>();
        public IEnumerable<PendingOrderForTableDisplay> Orders { get; set; } = new List<PendingOrderForTableDisplay>();
        public IEnumerable<PendingOrderForTableDisplay> PaidOrders { get; set; } = new List<PendingOrderForTableDisplay>();
        public IEnumerable<PendingOrderPaymentForTableDisplay> PaidPayments { get; set; } = new List<PendingOrderPaymentForTableDisplay>();
        public IEnumerable<PendingOrderCouponCostForTableDisplay> PeltalinCouponInfos { get; set; } = new List<PendingOrderCouponCostForTableDisplay>();
        public IEnumerable<OrderThirdCouponInfo> ThirdCouponInfos { get; set; } = new List<OrderThirdCouponInfo>();
        public IEnumerable<PeltaLin.Domain.Objects.Ticket> Tickets { get; set; } = new List<PeltaLin.Domain.Objects.Ticket>();
        public IEnumerable<ServeOfFoodCount> ServeOfFoodCounts { get; set; } = new List<ServeOfFoodCount>();
        public IEnumerable<long> UrgentProductionTableStatusUids { get; set; } = new List<long>();
        public IEnumerable<ServiceBell> ServiceBells { get; set; } = new List<ServiceBell>();
        public IEnumerable<TableStatusLock> TableLocks { get; set; } = new List<TableStatusLock>();
        public IEnumerable<UserBusinessTime> UserBusinessTimes { get; set; } = new List<UserBusinessTime>();
    }
}
