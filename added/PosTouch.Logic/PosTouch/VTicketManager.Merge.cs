using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    internal static partial class VTicketManager
    {
        /// <summary>
        /// Whether <paramref name="item"/> is not yet among <paramref name="items"/> as the same line: the same
        /// product at the same price and discount, not given away, outside any combo group, with the same remark.
        /// When it is there, <paramref name="existing"/> is that line (so merged held orders add up quantities).
        /// </summary>
        internal static bool IsNotExists(List<V_TicketItem> items, V_TicketItem item, out V_TicketItem existing)
        {
            existing = null;
            if (items == null || item == null || item.GroupUId != 0 || item.IsGive)
            {
                return true;
            }
            existing = items.FirstOrDefault(o => o.ProductUId == item.ProductUId
                && o.GroupUId == 0
                && !o.IsGive
                && o.Price == item.Price
                && o.Discount == item.Discount
                && o.ManualPrice == item.ManualPrice
                && (o.Remark ?? string.Empty) == (item.Remark ?? string.Empty));
            return existing == null;
        }
    }
}
