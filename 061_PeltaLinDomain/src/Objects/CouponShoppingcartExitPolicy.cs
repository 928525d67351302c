/*
 * Lists the distinct coupon batch uids on a ticket, selects the items sharing a chosen item's
 * batch, and refunds batches one at a time through a caller-supplied callback, reporting which
 * succeeded and which one failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class CouponShoppingcartExitResult
    {
        /// <summary>
        /// Starts true and drops only when a refund fails and continuing on failure is not allowed.
        /// </summary>
        public bool CanContinue { get; set; }
        public long? FailedBatchUid { get; set; }
        public List<long> SuccessfulBatchUids { get; set; } = new List<long>();
    }

    public static class CouponShoppingcartExitPolicy
    {
        public static IEnumerable<long> GetActiveBatchUids(V_Ticket ticket)
        {
            // Distinct positive batch uids in order of first appearance; a null ticket or null
            // items give an empty list.
            return (ticket?.Items ?? new List<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem)
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Where(batchUid => batchUid > 0)
                .Distinct()
                .ToList();
        }

        public static IEnumerable<V_TicketItem> GetSelectedBatchItems(V_Ticket ticket, V_TicketItem selectedItem)
        {
            // A selection that is not a batch item selects nothing.
            if (!CouponShoppingcartItemPolicy.IsCouponBatchItem(selectedItem)) return Enumerable.Empty<V_TicketItem>();
            return CouponShoppingcartItemPolicy.GetBatchItems(ticket, CouponShoppingcartItemPolicy.GetBatchUid(selectedItem));
        }

        public static CouponShoppingcartExitResult RefundBatches(
            V_Ticket ticket,
            Func<long, bool> refundBatch,
            bool allowContinueOnFailure)
        {
            if (refundBatch == null) throw new ArgumentNullException("refundBatch");
            var result = new CouponShoppingcartExitResult { CanContinue = true };

            // Stops at the first failed refund, so later batches are never attempted even when
            // continuing is allowed; for example batches 5, 7, 9 with 7 failing give
            // SuccessfulBatchUids [5] and FailedBatchUid 7.
            foreach (var batchUid in GetActiveBatchUids(ticket))
            {
                if (refundBatch(batchUid))
                {
                    result.SuccessfulBatchUids.Add(batchUid);
                    continue;
                }

                result.FailedBatchUid = batchUid;
                result.CanContinue = allowContinueOnFailure;
                break;
            }

            return result;
        }

        public static List<long> CaptureCompletionBatchUids(V_Ticket ticket)
        {
            return GetActiveBatchUids(ticket).ToList();
        }
    }
}
