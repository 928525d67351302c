using System.Collections.Generic;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel
    {
        /// <summary>The state filters of the floor that stand as their own rows (the self-order filter).</summary>
        public List<TableFilterViewModel> TableFilters { get; } = new List<TableFilterViewModel>();

        /// <summary>Checks the filter (unchecking the others) and shows the tables of its state.</summary>
        public void FilterTableState(TableFilterViewModel filter, TableShowType tableShowType)
        {
            if (filter == null)
            {
                return;
            }
            foreach (var item in TableFilters)
            {
                item.IsChecked = item == filter;
            }
            SelectedStatus = filter.Status;
        }
    }
}
