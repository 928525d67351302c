/*
 * Selection rules for shopping cart rows, which classify a selection as item, package item or
 * whole package. InferTarget picks item or package item from GroupUId. IsPackageSelected and
 * IsItemSelected compare a package or a row against the current selection and target.
 * FindMatchingPackageItem finds, in a list, the row that matches an old one.
 * ShoppingcartItemRemarkPolicy allows remark edits for any selection that is neither empty nor a
 * whole package.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects.Shoppingcart
{
    public static class ShoppingcartSelectionPolicy
    {
        public static ShoppingcartSelectionTarget InferTarget(V_TicketItem item)
        {
            if (item == null) return ShoppingcartSelectionTarget.None;

            // GroupUId 0 means the row is outside any package, so InferTarget never returns
            // Package.
            return item.GroupUId == 0 ? ShoppingcartSelectionTarget.Item : ShoppingcartSelectionTarget.PackageItem;
        }

        public static bool IsPackageSelected(long groupUid, long groupBatchUid, V_TicketItem selectedItem,
            ShoppingcartSelectionTarget target)
        {
            return target == ShoppingcartSelectionTarget.Package
                && selectedItem != null
                && selectedItem.GroupUId == groupUid
                && selectedItem.GroupBatchUId == groupBatchUid;
        }

        public static bool IsItemSelected(V_TicketItem item, V_TicketItem selectedItem, ShoppingcartSelectionTarget target)
        {
            return target != ShoppingcartSelectionTarget.None
                && target != ShoppingcartSelectionTarget.Package
                && item == selectedItem;
        }

        public static V_TicketItem FindMatchingPackageItem(IEnumerable<V_TicketItem> items, V_TicketItem oldItem)
        {
            if (items == null || oldItem == null) return null;

            var comparer = new ProductAttribute.ProductAttributeEqualityComparer();
            // Matches group, batch and product uids, then compares tag lists in order using the
            // attribute comparer. A null tag list counts as empty, and the last matching row wins.
            return items.Where(o => o.GroupUId == oldItem.GroupUId
                    && o.GroupBatchUId == oldItem.GroupBatchUId
                    && o.ProductUId == oldItem.ProductUId)
                .LastOrDefault(o => (o.Tags ?? new List<ProductAttribute>())
                    .SequenceEqual(oldItem.Tags ?? new List<ProductAttribute>(), comparer));
        }
    }

    public static class ShoppingcartItemRemarkPolicy
    {
        public static bool CanEdit(V_TicketItem selectedItem, ShoppingcartSelectionTarget target)
        {
            return selectedItem != null
                && target != ShoppingcartSelectionTarget.None
                && target != ShoppingcartSelectionTarget.Package;
        }
    }
}
