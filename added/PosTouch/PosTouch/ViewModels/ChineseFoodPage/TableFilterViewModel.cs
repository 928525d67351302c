using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One state filter of the area-table picker (全部, 空桌, 已开台 ...): its caption, the table state it
    /// shows, the count of tables in that state and whether it is the one picked. Checking it makes the
    /// picker show the tables of its state from the first page.
    /// </summary>
    public class TableFilterViewModel : Bindable
    {
        private readonly AreaTableSelectViewModel selectViewModel;
        protected ChineseFoodSpaceManageViewModel spaceManageViewModel;
        private bool isChecked;
        private int tableCount;
        private string caption;

        public TableFilterViewModel(TableInStatus status, AreaTableSelectViewModel selectViewModel)
        {
            Status = status;
            this.selectViewModel = selectViewModel;
        }

        public TableFilterViewModel(TableInStatus status, ChineseFoodSpaceManageViewModel spaceManageViewModel)
        {
            Status = status;
            this.spaceManageViewModel = spaceManageViewModel;
        }

        public TableInStatus Status { get; private set; }

        public TableShowType TableShowType { get; set; }

        public string Caption
        {
            get => caption;
            set
            {
                caption = value;
                RaiseNotifyPropertyChanged(nameof(Caption));
            }
        }

        public int TableCount
        {
            get => tableCount;
            set
            {
                tableCount = value;
                RaiseNotifyPropertyChanged(nameof(TableCount));
            }
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaiseNotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public IViewCommand CheckCommand
        {
            get
            {
                return new ActionCommand(obj => selectViewModel?.FilterTableState(this, TableShowType));
            }
        }

        /// <summary>A filter of the picker (added to its filters by the caller), checked when isDefault.</summary>
        public static TableFilterViewModel Create(string caption, TableInStatus status, AreaTableSelectViewModel selectViewModel, bool isDefault = false, TableShowType tableShowType = TableShowType.Normol)
        {
            var retval = new TableFilterViewModel(status, selectViewModel)
            {
                Caption = caption,
                TableShowType = tableShowType
            };
            if (isDefault)
            {
                retval.IsChecked = true;
                selectViewModel.FilterSelected = retval;
            }
            return retval;
        }
    }
}
