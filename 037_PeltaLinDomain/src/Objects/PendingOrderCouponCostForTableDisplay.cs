/*
 * Slim view of a pending order's coupon cost for table display, holding only the ids and the paid
 * and unpaid amounts, filled from a DataRow by Create.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PendingOrderCouponCostForTableDisplay
    {
        public long Uid { get; set; }

        public long PendingOrderUid { get; set; }

        public decimal PaidAmount { get; set; }

        public decimal UnpaidAmount { get; set; }

        /// <summary>
        /// Reads camelCase unpaidAmount and paidAmount columns, unlike the full
        /// PendingOrderCouponCost mapping.
        /// </summary>
        public static PendingOrderCouponCostForTableDisplay Create(DataRow row)
        {
            return new PendingOrderCouponCostForTableDisplay()
            {
                Uid = row.GetValue<long>("uid"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid"),
                UnpaidAmount = row.GetValue<decimal>("unpaidAmount"),
                PaidAmount = row.GetValue<decimal>("paidAmount"),
            };
        }
    }
}
