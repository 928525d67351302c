/*
 * Decides whether a cart line can be opened in the package editor and gathers the lines of one
 * meal-standard group batch.
 */
using System.Collections.Generic;
using System.Linq;


namespace PeltaLin.Domain.Objects
{
    public static class ShoppingcartPackageEditorPolicy
    {
        public static bool CanEdit(V_TicketItem item)
        {
            // A line is editable when it has a non-zero GroupUId or carries a standard package.
            return item != null && (item.GroupUId != 0 || item.StandardPackage != null);
        }

        public static List<V_TicketItem> GetMealStandardGroupItems(IEnumerable<V_TicketItem> items, long groupBatchUid)
        {
            // A null list gives an empty result, and lines without a standard package are skipped.
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(item => item?.StandardPackage != null && item.StandardPackage.GroupBatchUId == groupBatchUid)
                .ToList();
        }
    }
}
