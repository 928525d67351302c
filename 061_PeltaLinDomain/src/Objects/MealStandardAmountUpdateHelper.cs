/*
 * Reads and rewrites the amount of meal-standard package lines. One method works out the amount to
 * show for editing, and the other writes a new amount onto every package in one group batch.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public static class MealStandardAmountUpdateHelper
    {
        public static decimal GetEditableAmount(TicketItemStandardPackage package)
        {
            if (package == null)
            {
                return 0;
            }

            // A positive sell price is returned unchanged. Otherwise Price is divided by quantity,
            // with a zero or negative Qty counted as 1. For example, Price 30 with Qty 3 gives 10.
            if (package.SellPrice > 0)
            {
                return package.SellPrice;
            }

            var qty = package.Qty > 0 ? package.Qty : 1;
            if (package.Price > 0 && qty > 1)
            {
                return package.Price / qty;
            }

            return package.Price;
        }

        public static bool UpdateAmount(IEnumerable<TicketItemStandardPackage> packages, long groupBatchUid, decimal amount)
        {
            if (packages == null || groupBatchUid <= 0)
            {
                return false;
            }

            // Returns true only if at least one package matched. Each match gets the same amount
            // in Price, SellPrice and OriginalAmount.
            var updated = false;
            foreach (var package in packages)
            {
                if (package == null || package.GroupBatchUId != groupBatchUid)
                {
                    continue;
                }

                package.Price = amount;
                package.SellPrice = amount;
                package.OriginalAmount = amount;
                updated = true;
            }

            return updated;
        }
    }
}
