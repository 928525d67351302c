using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Services
{
    public partial class ClientActionDetailItem
    {
        /// <summary>
        /// The host action the detail belongs to (stamped before the request is sent).
        /// </summary>
        public int ActionCode { get; set; }

        /// <summary>
        /// The table the dishes were added to or taken from.
        /// </summary>
        public long TableUid { get; set; }

        public List<ClientActionItem> ActionItems { get; set; }

        public string Remark { get; set; }
    }

    /// <summary>
    /// One change of a table's order in an action's description: the kind of change and the dishes it
    /// touched.
    /// </summary>
    [Serializable]
    public class ClientActionItem
    {
        public ClientActionType ActionType { get; set; }

        public List<ClientActionProductItem> Items { get; set; }
    }

    /// <summary>
    /// A dish of a change: its product, name and quantity.
    /// </summary>
    [Serializable]
    public class ClientActionProductItem
    {
        public long ProductUid { get; set; }

        public string ProductName { get; set; }

        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// Builds the detail lines that the host writes into its table operation log (ChangeContext) for the
    /// order changes a till sends.
    /// </summary>
    public static class ClientActionDescriptionHelper
    {
        /// <summary>
        /// The change of the given kind over the dishes; null when there are no dishes.
        /// </summary>
        public static ClientActionItem CreateActionItem(ClientActionType actionType, IEnumerable<PendingOrderItem> items)
        {
            var products = (items ?? Enumerable.Empty<PendingOrderItem>())
                .Where(o => o != null)
                .Select(o => new ClientActionProductItem { ProductUid = o.ProductUid, ProductName = o.ProductName, Quantity = o.Quantity })
                .ToList();
            if (products.Count == 0)
            {
                return null;
            }
            return new ClientActionItem { ActionType = actionType, Items = products };
        }

        /// <summary>
        /// The detail of one table holding the given changes; null when none of them is set.
        /// </summary>
        public static ClientActionDetailItem CreateDetailItem(long tableUid, IEnumerable<ClientActionItem> actionItems, string remark = null)
        {
            var items = (actionItems ?? Enumerable.Empty<ClientActionItem>()).Where(o => o != null).ToList();
            if (items.Count == 0)
            {
                return null;
            }
            return new ClientActionDetailItem { TableUid = tableUid, ActionItems = items, Remark = remark };
        }

        /// <summary>
        /// Stamps the action code on every detail.
        /// </summary>
        public static void SetActionCode(IEnumerable<ClientActionDetailItem> detailItems, int actionCode)
        {
            foreach (var item in detailItems ?? Enumerable.Empty<ClientActionDetailItem>())
            {
                if (item != null)
                {
                    item.ActionCode = actionCode;
                }
            }
        }
    }
}
