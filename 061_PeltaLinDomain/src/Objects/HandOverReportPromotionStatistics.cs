/*
 * Aggregates package promotion figures from discount history rows for a handover report. Both sums
 * go through GetDistinctPackageRows, so a package recorded on several rows counts once.
 * IsPackagePromotion recognizes the two package discount type codes.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class HandOverReportPromotionStatistics
    {
        public static bool IsPackagePromotion(string discountType)
        {
            return discountType == "PROMOTION_COMBO" || discountType == "PROMOTION_GROUP";
        }

        public static decimal SumPackageCount(IEnumerable<TicketItemDiscountHistory> histories)
        {
            return GetDistinctPackageRows(histories).Sum(o => o.PackageCount);
        }

        public static decimal SumPackageSaleAmount(IEnumerable<TicketItemDiscountHistory> histories)
        {
            return GetDistinctPackageRows(histories).Sum(o => o.PackageSaleAmount);
        }

        private static IEnumerable<TicketItemDiscountHistory> GetDistinctPackageRows(IEnumerable<TicketItemDiscountHistory> histories)
        {
            if (histories == null) return Enumerable.Empty<TicketItemDiscountHistory>();

            // Rows whose count and amount are both zero are dropped. Rows that share a PackageKey,
            // or that have no key but share ticket and item uids, collapse to their first row. For
            // example, three rows with key P and count 2 sum to 2, not 6.
            return histories
                .Where(o => o != null && (o.PackageCount != decimal.Zero || o.PackageSaleAmount != decimal.Zero))
                .GroupBy(o => string.IsNullOrEmpty(o.PackageKey)
                    ? o.TicketUId + ":" + o.TicketItemUId
                    : o.PackageKey)
                .Select(o => o.First());
        }
    }
}
