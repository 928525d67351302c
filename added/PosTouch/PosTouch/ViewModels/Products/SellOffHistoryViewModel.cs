using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The sell-off history list (held in no part; 074 SellOffHistoryWindow takes it): one row per
    /// sold-off product, and the window's "all" box ticks or clears every row.
    /// </summary>
    public class SellOffHistoryViewModel : BaseWPFViewModel<SellOffHistoryViewModel>
    {
        public SellOffHistoryViewModel(IEnumerable<Product> products)
        {
            Items = new ObservableCollection<SellOffItemDetailItemViewModel>(
                (products ?? Enumerable.Empty<Product>()).Where(p => p != null).Select(p => new SellOffItemDetailItemViewModel(p)));
        }

        /// <summary>The window showing this list.</summary>
        public Window SellOffHistoryWindow { get; set; }

        public ObservableCollection<SellOffItemDetailItemViewModel> Items { get; private set; }

        /// <summary>Ticks (true) or clears (false) every row.</summary>
        public void SelectAll(bool isSelect)
        {
            foreach (var item in Items)
            {
                item.IsSelect = isSelect;
            }
        }
    }
}
