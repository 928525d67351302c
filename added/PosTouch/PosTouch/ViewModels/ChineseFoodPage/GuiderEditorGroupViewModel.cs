using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// A group of lines whose sales guides are edited together (a ticket's lines, or the lines of one order
    /// batch of a table's orders), with the cashier who ordered the batch.
    /// </summary>
    public class GuiderEditorGroupViewModel : Bindable
    {
        private string cashierInfo;

        public GuiderEditorGroupViewModel(IEnumerable<V_TicketItem> ticketItems)
        {
            Items = new ObservableCollection<GuiderEditorItemViewModel>(
                (ticketItems ?? Enumerable.Empty<V_TicketItem>()).Where(o => o != null).Select(o => new GuiderEditorItemViewModel(o)));
        }

        public GuiderEditorGroupViewModel(IEnumerable<PendingOrderItem> orderItems)
        {
            Items = new ObservableCollection<GuiderEditorItemViewModel>(
                (orderItems ?? Enumerable.Empty<PendingOrderItem>()).Where(o => o != null).Select(o => new GuiderEditorItemViewModel(o)));
        }

        public ObservableCollection<GuiderEditorItemViewModel> Items { get; private set; }

        /// <summary>
        /// "name job-number" of the cashier who ordered the group's batch.
        /// </summary>
        public string CashierInfo
        {
            get { return cashierInfo; }
            set { RaiseNotifyPropertyChanged(ref cashierInfo, value); }
        }
    }

    /// <summary>
    /// One line whose sales guides are edited: a ticket line or a line of a table's order, with the guides
    /// chosen for it (at first the ones it already has).
    /// </summary>
    public class GuiderEditorItemViewModel : Bindable
    {
        private List<SaleGuider> selectedGuiders;

        public GuiderEditorItemViewModel(V_TicketItem ticketItem)
        {
            TicketItem = ticketItem;
            Name = ticketItem.Name;
            Quantity = ticketItem.Quantity;
            selectedGuiders = ticketItem.GuiderList?.ToList();
        }

        public GuiderEditorItemViewModel(PendingOrderItem orderItem)
        {
            OrderItem = orderItem;
            Name = orderItem.ProductName;
            Quantity = orderItem.Quantity;
            selectedGuiders = !string.IsNullOrEmpty(orderItem.Guiders) && orderItem.Guiders != "null"
                ? JsonHelper.ToObject<List<SaleGuider>>(orderItem.Guiders)
                : null;
        }

        public V_TicketItem TicketItem { get; private set; }

        public PendingOrderItem OrderItem { get; private set; }

        public string Name { get; private set; }

        public decimal Quantity { get; private set; }

        public List<SaleGuider> SelectedGuiders
        {
            get { return selectedGuiders; }
            set
            {
                RaiseNotifyPropertyChanged(ref selectedGuiders, value);
                RaiseNotifyPropertyChanged("GuiderNames");
            }
        }

        /// <summary>
        /// The chosen guides' names, for the line's label.
        /// </summary>
        public string GuiderNames
        {
            get { return selectedGuiders == null ? string.Empty : string.Join(",", selectedGuiders.Select(o => o.GuiderName)); }
        }

        /// <summary>
        /// The sale guides of the guiders chosen in the guider module.
        /// </summary>
        public List<SaleGuider> BulidGuider(IEnumerable<Guider> guiders)
        {
            return (guiders ?? Enumerable.Empty<Guider>()).Where(o => o != null).Select(o => o.ToSaleGuider()).ToList();
        }
    }
}
