using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// A line of the cart list that stands for a combo group (the cart views show it with their
    /// "combogroup" template): the group's cart lines and their total.
    /// </summary>
    public class ShoppingcartItemComboGroupViewModel : Bindable
    {
        public ShoppingcartItemComboGroupViewModel(string groupName, IEnumerable<V_TicketItem> items)
        {
            GroupName = groupName;
            Items = (items ?? Enumerable.Empty<V_TicketItem>()).ToList();
        }

        public string GroupName { get; private set; }

        public List<V_TicketItem> Items { get; private set; }

        public decimal Quantity
        {
            get { return Items.Count == 0 ? 0 : Items.Min(T => T.Quantity); }
        }

        public decimal Subtotal
        {
            get { return Items.Sum(T => T.Subtotal); }
        }
    }
}
