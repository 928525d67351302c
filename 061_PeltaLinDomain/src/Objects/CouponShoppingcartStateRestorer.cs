/*
 * Carries coupon batch items across a refresh of a ticket's item list. Capture keeps the batch
 * items from the current list; Restore walks the refreshed list, pairs each refreshed batch item
 * with a captured one having the same batch, group batch and product uids, and copies the captured
 * package data onto it. Captured items left unpaired are appended at the end, so they stay in the
 * result even if the refresh dropped them.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public sealed class CouponShoppingcartStateRestorer
    {
        private readonly List<V_TicketItem> couponItems;

        private CouponShoppingcartStateRestorer(IEnumerable<V_TicketItem> couponItems)
        {
            // ToList fixes which items were captured; the items themselves are shared, not copied.
            this.couponItems = couponItems.ToList();
        }

        public static CouponShoppingcartStateRestorer Capture(IEnumerable<V_TicketItem> items)
        {
            return new CouponShoppingcartStateRestorer((items ?? Enumerable.Empty<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem));
        }

        public IEnumerable<V_TicketItem> Restore(IEnumerable<V_TicketItem> refreshedItems)
        {
            // Built fresh on each Restore, so a second call starts again from the full capture.
            var remainingCouponItems = couponItems
                .GroupBy(BuildKey)
                .ToDictionary(o => o.Key, o => new Queue<V_TicketItem>(o));
            var restoredItems = new List<V_TicketItem>();

            foreach (var refreshedItem in refreshedItems ?? Enumerable.Empty<V_TicketItem>())
            {
                Queue<V_TicketItem> sourceQueue;
                // Matching is first-in, first-out within a key; for example two captured items
                // with one key pair with the first two matching refreshed items in order.
                if (IsRestorableCouponItem(refreshedItem) &&
                    remainingCouponItems.TryGetValue(BuildKey(refreshedItem), out sourceQueue) &&
                    sourceQueue.Count > 0)
                {
                    var sourceItem = sourceQueue.Dequeue();
                    RestorePackageMetadata(sourceItem, refreshedItem);
                    restoredItems.Add(refreshedItem);
                    continue;
                }
                // Unmatched refreshed items are kept unchanged in their original position.
                restoredItems.Add(refreshedItem);
            }

            // Leftovers follow dictionary enumeration order, which is not guaranteed to be the
            // captured order.
            foreach (var leftovers in remainingCouponItems.Values)
            {
                while (leftovers.Count > 0) restoredItems.Add(leftovers.Dequeue());
            }

            return restoredItems;
        }

        private static void RestorePackageMetadata(V_TicketItem originalItem, V_TicketItem refreshedItem)
        {
            if (originalItem == null || refreshedItem == null) return;
            // Only Package and StandardPackage come from the captured item; every other field
            // keeps the refreshed value.
            refreshedItem.Package = originalItem.Package;
            refreshedItem.StandardPackage = originalItem.StandardPackage;
        }

        private static bool IsRestorableCouponItem(V_TicketItem item)
        {
            return CouponShoppingcartItemPolicy.IsCouponBatchItem(item);
        }

        private static CouponItemKey BuildKey(V_TicketItem item)
        {
            return new CouponItemKey(
                CouponShoppingcartItemPolicy.GetBatchUid(item),
                item?.GroupBatchUId ?? 0,
                item?.ProductUId ?? 0);
        }

        /// <summary>
        /// Value key with explicit Equals and GetHashCode so the dictionary groups items by the
        /// three uids together.
        /// </summary>
        private struct CouponItemKey
        {
            public CouponItemKey(long batchUid, long groupBatchUid, long productUid)
            {
                BatchUid = batchUid;
                GroupBatchUid = groupBatchUid;
                ProductUid = productUid;
            }

            private long BatchUid { get; }
            private long GroupBatchUid { get; }
            private long ProductUid { get; }

            public override bool Equals(object obj)
            {
                if (!(obj is CouponItemKey)) return false;
                var other = (CouponItemKey)obj;
                return BatchUid == other.BatchUid &&
                       GroupBatchUid == other.GroupBatchUid &&
                       ProductUid == other.ProductUid;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    int hash = BatchUid.GetHashCode();
                    hash = (hash * 397) ^ GroupBatchUid.GetHashCode();
                    hash = (hash * 397) ^ ProductUid.GetHashCode();
                    return hash;
                }
            }
        }
    }
}
