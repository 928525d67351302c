/*
 * Plain property bags for a table-group amount calculation: the input carries the current table
 * status with its group, their orders, payments, coupons, third-party coupons and tickets, and the
 * result carries total, unpaid, paid, coupon and finished amounts.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ChineseFoodTableGroupAmountInput
    {
        public TableStatus CurrentStatus { get; set; }
        /// <summary>
        /// No property has an initializer, so unset sequences stay null.
        /// </summary>
        public IEnumerable<TableStatus> GroupStatuses { get; set; }
        public IEnumerable<PendingOrderForTableDisplay> Orders { get; set; }
        public IEnumerable<PendingOrderPaymentForTableDisplay> Payments { get; set; }
        public IEnumerable<PendingOrderCouponCostForTableDisplay> CouponInfos { get; set; }
        public IEnumerable<OrderThirdCouponInfo> ThirdCouponInfos { get; set; }
        public IEnumerable<Ticket> Tickets { get; set; }
    }

    public class ChineseFoodTableGroupAmountResult
    {
        public decimal TotalAmount { get; set; }
        public decimal UnpaidAmount { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal CouponAmount { get; set; }
        public decimal CouponUnpaidAmount { get; set; }
        public decimal FininshedTotalAmount { get; set; }
    }
}
