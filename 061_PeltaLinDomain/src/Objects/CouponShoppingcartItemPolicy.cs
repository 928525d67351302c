/*
 * Classifies ticket items as coupon items or coupon batch items and reads their batch uid and
 * coupon codes; the other coupon policies here build on these checks.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class CouponShoppingcartItemPolicy
    {
        public const string CouponDisplayTag = "团";

        public static bool IsCouponItem(V_TicketItem item)
        {
            if (item == null) return false;
            var useCouponInfo = item.AdditionalInfo?.UseCouponInfo;
            // An item is a coupon item if it is a scanned coupon item, carries a positive batch
            // uid, or has a third-party coupon on the item or its package.
            if (useCouponInfo?.IsScanCouponItem == true || useCouponInfo?.CouponBatchUid > 0) return true;
            return item.UseThirdCoupon != null || item.Package?.ThirdCouponInfo != null;
        }

        public static bool IsCouponBatchItem(V_TicketItem item)
        {
            // Batch items are the coupon items that also have a positive batch uid.
            return IsCouponItem(item) && GetBatchUid(item) > 0;
        }

        public static long GetBatchUid(V_TicketItem item)
        {
            return item?.AdditionalInfo?.UseCouponInfo?.CouponBatchUid ?? 0;
        }

        public static IEnumerable<string> GetCouponCodes(V_TicketItem item)
        {
            if (item == null) return Enumerable.Empty<string>();
            var codes = item.AdditionalInfo?.UseCouponInfo?.CouponCodes;
            // Stored codes win when at least one is non-blank; they are deduplicated
            // case-sensitively and not trimmed.
            if (codes != null && codes.Any(o => !string.IsNullOrWhiteSpace(o)))
                return codes.Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();

            // Otherwise the item's own third-party coupon code, then the package's, is returned as
            // a single entry.
            var code = item.UseThirdCoupon?.Code ?? item.Package?.ThirdCouponInfo?.Code;
            return string.IsNullOrWhiteSpace(code) ? Enumerable.Empty<string>() : new[] { code };
        }

        public static IEnumerable<V_TicketItem> GetBatchItems(V_Ticket ticket, long batchUid)
        {
            if (ticket?.Items == null || batchUid <= 0) return Enumerable.Empty<V_TicketItem>();
            return ticket.Items
                .Where(o => IsCouponBatchItem(o) && GetBatchUid(o) == batchUid)
                .ToList();
        }

        public static string GetDisplayTag(IEnumerable<V_TicketItem> items, string defaultTag)
        {
            // Returns CouponDisplayTag if any item is a coupon item, else defaultTag.
            return (items ?? Enumerable.Empty<V_TicketItem>()).Any(IsCouponItem) ? CouponDisplayTag : defaultTag;
        }

        public static void LockCouponItem(V_TicketItem item)
        {
            // Only batch items are locked; any other item is left untouched.
            if (!IsCouponBatchItem(item)) return;
            item.PaidState = 2;
            item.DisableMergeAndSplit = true;
            item.DisableDiscount = true;
        }
    }
}
