using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    /// <summary>
    /// One table tile of the area-table picker: the table (a copy when the table has several states, its
    /// name then carries a letter), the table state it stands for (none for an empty table), the total of
    /// the order on it and its kitchen state. Picking it hands it to the picker's caller.
    /// </summary>
    public class TableSelectViewModel : Bindable
    {
        private readonly AreaTableSelectViewModel owner;
        private bool isChecked;
        private string name;
        private decimal totalAmount;
        private DishesStatus dishesStatus;

        public TableSelectViewModel(RestaurantArea area, RestaurantTable table, TableStatus status, AreaTableSelectViewModel owner)
            : this(area, table, owner)
        {
            Status = status;
        }

        public TableSelectViewModel(RestaurantArea area, RestaurantTable table, AreaTableSelectViewModel owner)
        {
            CurrentArea = area;
            CurrentTable = table;
            name = table?.Name;
            this.owner = owner;
        }

        public RestaurantArea CurrentArea { get; private set; }

        public RestaurantTable CurrentTable { get; private set; }

        /// <summary>The table state shown; null for an empty table.</summary>
        public TableStatus Status { get; private set; }

        /// <summary>The state of the table (Normal when empty).</summary>
        public TableInStatus TableInStatus => Status?.Status ?? TableInStatus.Normal;

        public string AreaName => CurrentArea?.Name;

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaiseNotifyPropertyChanged(nameof(Name));
            }
        }

        public decimal TotalAmount
        {
            get => totalAmount;
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged(nameof(TotalAmount));
            }
        }

        public DishesStatus DishesStatus
        {
            get => dishesStatus;
            set
            {
                dishesStatus = value;
                RaiseNotifyPropertyChanged(nameof(DishesStatus));
            }
        }

        public bool IsShowCheckBox { get; set; }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaiseNotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => owner?.SelectTable(this)); }
        }
    }
}
