/*
 * Represents one coupon cost record tied to a pending order, table and cashier, with its
 * consumption date and batch, the paid and unpaid amounts, a deletion flag and timestamps. Create
 * builds it from a DataRow by reading each column through the GetValue extension and assigning the
 * result to the matching property.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PendingOrderCouponCost
    {
        public long Uid { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// Holds the text of the promotionCoupon column; the property name adds a Str suffix that
        /// the column name lacks.
        /// </summary>
        public string PromotionCouponStr { get; set; }

        public long PendingOrderUid { get; set; }

        public long TableUid { get; set; }

        public long CashierUid { get; set; }

        public DateTime? ConsumeDate { get; set; }

        public long ConsumeBatchId { get; set; }

        public decimal UnpaidAmount { get; set; }

        public decimal PaidAmount { get; set; }

        public int? SourceType { get; set; }

        public bool Del { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Expects the row to supply all fourteen columns used here, spelled as written, including
        /// the Pascal-cased ConsumeBatchId, UnpaidAmount and PaidAmount next to camelCase names.
        /// ConsumeDate and SourceType are read as nullable types, unlike the other values.
        /// </summary>
        public static PendingOrderCouponCost Create(DataRow row)
        {
            return new PendingOrderCouponCost
            {
                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue<int>("userId"),
                PromotionCouponStr = row.GetValue<string>("promotionCoupon"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid"),
                TableUid = row.GetValue<long>("tableUid"),
                CashierUid = row.GetValue<long>("cashierUid"),
                ConsumeDate = row.GetValue<DateTime?>("consumeDate"),
                ConsumeBatchId = row.GetValue<long>("ConsumeBatchId"),
                UnpaidAmount = row.GetValue<decimal>("UnpaidAmount"),
                PaidAmount = row.GetValue<decimal>("PaidAmount"),
                Del = row.GetValue<bool>("del"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                SourceType = row.GetValue<int?>("sourceType"),
            };
        }
    }
}
