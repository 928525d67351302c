/*
 * Lets coupon scans run against a separate batch ticket, and moves the scanned coupon items into
 * the main shopping cart only if that cart is unchanged at commit time. The constructor records
 * the main ticket object together with its uid, table uid and main table status uid. It then
 * builds a batch ticket from it through CouponBatchTicketPolicy and wraps that in its own
 * ShoppingcartInstance, which GetFastCouponScan hands to scan callers. Commit works under the main
 * instance's asyncState lock: it copies the new batch items and merges coupons, used coupons and
 * payments without duplicates. It raises the main cart's change notification after releasing the
 * lock. A session leaves Active only once, becoming Committed or Discarded; Dispose discards an
 * uncommitted session, and a discarded one can no longer commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch._Model
{
    public sealed class CouponBatchScanSession : IFastCouponScanProvider, IDisposable
    {
        private enum SessionState
        {
            Active,
            Committed,
            Discarded
        }

        private readonly ShoppingcartInstance mainShoppingcartInstance;
        /// <summary>
        /// Compared by reference at commit, so a replaced cart object is rejected even if its uids
        /// match.
        /// </summary>
        private readonly V_Ticket mainTicketAtStart;
        private readonly long ticketUidAtStart;
        private readonly long tableUidAtStart;
        private readonly long? tableStatusUidAtStart;
        private SessionState state = SessionState.Active;

        public CouponBatchScanSession(ShoppingcartInstance mainShoppingcartInstance)
        {
            if (mainShoppingcartInstance == null)
            {
                throw new ArgumentNullException("mainShoppingcartInstance");
            }
            if (mainShoppingcartInstance.Shoppingcart == null)
            {
                throw new ArgumentException("主购物车尚未初始化。", "mainShoppingcartInstance");
            }

            this.mainShoppingcartInstance = mainShoppingcartInstance;
            mainTicketAtStart = mainShoppingcartInstance.Shoppingcart;
            ticketUidAtStart = mainTicketAtStart.Uid;
            tableUidAtStart = mainTicketAtStart.TableUId;
            tableStatusUidAtStart = mainTicketAtStart.MainTableStatusUid;

            BatchTicket = CouponBatchTicketPolicy.CreateBatchTicket(mainTicketAtStart);
            BatchShoppingcartInstance = new ShoppingcartInstance(false, false, true);
            BatchShoppingcartInstance.Init(BatchTicket, mainShoppingcartInstance.Customer);
        }

        public V_Ticket BatchTicket { get; private set; }
        public ShoppingcartInstance BatchShoppingcartInstance { get; private set; }
        public string CommitError { get; private set; }

        public IFastCouponScan GetFastCouponScan(string key)
        {
            return BatchShoppingcartInstance.GetFastCouponScan(key);
        }

        public bool Commit()
        {
            // A repeated commit reports success without adding anything a second time.
            if (state == SessionState.Committed)
            {
                return true;
            }
            if (state == SessionState.Discarded)
            {
                return false;
            }

            lock (mainShoppingcartInstance.asyncState)
            {
                var currentTicket = mainShoppingcartInstance.Shoppingcart;
                // Any difference in object identity, ticket uid, table uid or main table status
                // uid ends the session as Discarded with CommitError set.
                if (!IsOriginalShoppingcart(currentTicket))
                {
                    CommitError = "券核销期间当前桌台状态已变化，不能把券批次写入新的购物车";
                    state = SessionState.Discarded;
                    return false;
                }

                // Only positive batch uids count. If the main ticket already holds batch 5 and the
                // batch ticket has items from batches 5, 7 and 0, only the batch 7 items are
                // copied.
                var existingBatchUids = new HashSet<long>((mainTicketAtStart.Items ?? new List<V_TicketItem>())
                    .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                    .Where(o => o > 0));
                var newBatchUids = new HashSet<long>((BatchTicket.Items ?? new List<V_TicketItem>())
                    .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                    .Where(o => o > 0 && !existingBatchUids.Contains(o)));
                var batchItems = (BatchTicket.Items ?? new List<V_TicketItem>())
                    .Where(o => newBatchUids.Contains(CouponShoppingcartItemPolicy.GetBatchUid(o)))
                    .ToList();
                LoggerFactory.GetLogger().InfoFormat("[券扫码隔离] Session提交前，批次TicketUid:{0}，商品:[{1}]", BatchTicket.Uid, FormatItems(BatchTicket.Items));

                // An empty result discards the session before anything is merged, so coupons and
                // payments from the batch are not merged either.
                if (batchItems.Count == 0)
                {
                    CommitError = "本次扫码没有生成可写入购物车的有效券批次";
                    state = SessionState.Discarded;
                    return false;
                }

                if (mainTicketAtStart.Items == null)
                {
                    mainTicketAtStart.Items = new List<V_TicketItem>();
                }
                mainTicketAtStart.Items.AddRange(batchItems);
                // The last copied item becomes the selected item.
                mainTicketAtStart.SelectedItem = batchItems.LastOrDefault();
                MergeCoupons(mainTicketAtStart.Coupons, BatchTicket.Coupons);
                MergeCoupons(mainTicketAtStart.UsedCoupons, BatchTicket.UsedCoupons);
                // Payments get a newly built list, whereas coupons are added into the existing
                // collections.
                mainTicketAtStart.Payments = MergePayments(mainTicketAtStart.Payments, BatchTicket.Payments);
                LoggerFactory.GetLogger().InfoFormat("[券扫码隔离] Session提交后，主TicketUid:{0}，商品:[{1}]", mainTicketAtStart.Uid, FormatItems(mainTicketAtStart.Items));
                state = SessionState.Committed;
            }

            // Raised only after a successful merge and outside the lock.
            mainShoppingcartInstance.OnShoppingcartChanged();
            return true;
        }

        public void Discard()
        {
            // Has no effect once committed, so disposing after a successful commit keeps the
            // Committed state.
            if (state == SessionState.Active)
            {
                state = SessionState.Discarded;
            }
        }

        public void Dispose()
        {
            Discard();
        }

        private bool IsOriginalShoppingcart(V_Ticket currentTicket)
        {
            return ReferenceEquals(currentTicket, mainTicketAtStart)
                && currentTicket.Uid == ticketUidAtStart
                && currentTicket.TableUId == tableUidAtStart
                && currentTicket.MainTableStatusUid == tableStatusUidAtStart;
        }

        /// <summary>
        /// A null target receives nothing. Coupons with a code are matched by code, ignoring case,
        /// against both the target and earlier source coupons; for example, with "AB1" already
        /// present, source coupons "ab1" and "CD2" add only "CD2". Coupons without a code are added
        /// unless target.Contains already finds them.
        /// </summary>
        private static void MergeCoupons(ICollection<PromotionCoupon> target, IEnumerable<PromotionCoupon> source)
        {
            if (target == null)
            {
                return;
            }

            var codes = new HashSet<string>((target as IEnumerable<PromotionCoupon> ?? Enumerable.Empty<PromotionCoupon>())
                .Where(o => o != null && !string.IsNullOrWhiteSpace(o.Code))
                .Select(o => o.Code), StringComparer.OrdinalIgnoreCase);
            foreach (var coupon in source ?? Enumerable.Empty<PromotionCoupon>())
            {
                if (coupon == null)
                {
                    continue;
                }
                if (!string.IsNullOrWhiteSpace(coupon.Code))
                {
                    if (codes.Add(coupon.Code))
                    {
                        target.Add(coupon);
                    }
                    continue;
                }
                if (!target.Contains(coupon))
                {
                    target.Add(coupon);
                }
            }
        }

        /// <summary>
        /// Builds a new list from the target with nulls removed. Source payments with a positive
        /// UId are skipped when that UId is already present; all other non-null payments are
        /// skipped only when result.Contains finds them.
        /// </summary>
        private static List<TicketPayment> MergePayments(IEnumerable<TicketPayment> target, IEnumerable<TicketPayment> source)
        {
            var result = (target ?? Enumerable.Empty<TicketPayment>())
                .Where(o => o != null)
                .ToList();
            var uids = new HashSet<long>(result
                .Where(o => o.UId > 0)
                .Select(o => o.UId));
            foreach (var payment in source ?? Enumerable.Empty<TicketPayment>())
            {
                if (payment == null)
                {
                    continue;
                }
                if (payment.UId > 0)
                {
                    if (uids.Add(payment.UId))
                    {
                        result.Add(payment);
                    }
                }
                else if (!result.Contains(payment))
                {
                    result.Add(payment);
                }
            }

            return result;
        }

        /// <summary>
        /// Produces one log line with the items separated by ";", writing "null" for null items and
        /// for a missing package name.
        /// </summary>
        private static string FormatItems(IEnumerable<V_TicketItem> items)
        {
            return string.Join(";", (items ?? Enumerable.Empty<V_TicketItem>())
                .Select(o => o == null ? "null" : string.Format("ProductUid={0},GroupUid={1},GroupBatchUid={2},CouponBatchUid={3},Package={4},StandardPackage={5}", o.ProductUId, o.GroupUId, o.GroupBatchUId, CouponShoppingcartItemPolicy.GetBatchUid(o), o.Package?.Name ?? "null", o.StandardPackage?.Name ?? "null")));
        }
    }
}
