/*
 * Drives a table picker. The constructor calls InitData, which builds a ViewPager of areas with 9
 * per page and wires InitAreas as its loader. InitAreas puts a synthetic whole-store entry ahead
 * of the repository's areas and stores the full list in AllItems. InitData then selects that
 * entry, and the SelectedArea setter calls FilterTables to fill FilteredTables. FilteredTables is
 * rebuilt when the area changes or when SearchCommand runs. Picking a table sets SelectedTable and
 * notifies OnTableSelected. TableItemModel reads area names from Areas.AllItems, so the areas must
 * be loaded before any table rows are built.
 */
using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaSelect
{
    public class AreaTableSelectWindowViewModel : Bindable
    {
        /// <summary>
        /// Resolved during field initialization, which runs before the constructor body calls
        /// InitData, so FilterTables can use it during construction.
        /// </summary>
        readonly PeltaLin.Domain.Repositories.IRestaurantTableRepository restaurantTableRepository =
            PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IRestaurantTableRepository>(false);

        /// <summary>
        /// Optional callback that SelectTableCommand invokes after setting SelectedTable; it is
        /// skipped when null.
        /// </summary>
        public Action<TableItemModel> OnTableSelected { get; set; }

        private ViewPager<AreaItemModel> _areas;
        public ViewPager<AreaItemModel> Areas
        {
            get { return _areas; }
            set { _areas = value; RaiseNotifyPropertyChanged("Areas"); }
        }

        private AreaItemModel _selectedArea;
        public AreaItemModel SelectedArea
        {
            get { return _selectedArea; }
            // Does nothing when the same area is assigned again. Otherwise it moves the IsSelected
            // highlight from the old area to the new one and refilters. Assigning null clears the
            // highlight, and FilterTables then returns early, so the previous table list stays.
            set
            {
                if (_selectedArea != value)
                {
                    if (_selectedArea != null) _selectedArea.IsSelected = false;
                    _selectedArea = value;
                    if (_selectedArea != null) _selectedArea.IsSelected = true;
                    RaiseNotifyPropertyChanged("SelectedArea");
                    FilterTables();
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<TableItemModel> _filteredTables;
        public System.Collections.ObjectModel.ObservableCollection<TableItemModel> FilteredTables
        {
            get { return _filteredTables; }
            set { _filteredTables = value; RaiseNotifyPropertyChanged("FilteredTables"); }
        }

        private string _searchKeyword;
        public string SearchKeyword
        {
            get { return _searchKeyword; }
            // Changing the keyword alone does not refilter; the new text takes effect on the next
            // SearchCommand or area change.
            set { _searchKeyword = value; RaiseNotifyPropertyChanged("SearchKeyword"); }
        }

        private int _areaCurrentPage = 1;
        public int AreaCurrentPage
        {
            get { return _areaCurrentPage; }
            // Also raises AreaPageInfo, so the bound page text refreshes together with the number.
            set { _areaCurrentPage = value; RaiseNotifyPropertyChanged("AreaCurrentPage"); RaiseNotifyPropertyChanged("AreaPageInfo"); }
        }

        /// <summary>
        /// Starts at 2; like AreaCurrentPage, its setter also refreshes AreaPageInfo.
        /// </summary>
        private int _areaTotalPages = 2;
        public int AreaTotalPages
        {
            get { return _areaTotalPages; }
            set { _areaTotalPages = value; RaiseNotifyPropertyChanged("AreaTotalPages"); RaiseNotifyPropertyChanged("AreaPageInfo"); }
        }

        /// <summary>
        /// For example, page 1 of 2 reads "1/2".
        /// </summary>
        public string AreaPageInfo => $"{AreaCurrentPage}/{AreaTotalPages}";

        private IViewCommand _selectAreaCommand;
        /// <summary>
        /// Created on first access and cached. A parameter that is not an AreaItemModel is ignored.
        /// </summary>
        public IViewCommand SelectAreaCommand =>
            _selectAreaCommand ?? (_selectAreaCommand = new ActionCommand(obj =>
            {
                if (obj is AreaItemModel)
                {
                    SelectedArea = obj as AreaItemModel;
                }
            }));

        private IViewCommand _searchCommand;
        public IViewCommand SearchCommand =>
            _searchCommand ?? (_searchCommand = new ActionCommand(obj =>
            {
                FilterTables();
            }));

        private IViewCommand _areaPageJumpCommand;
        public IViewCommand AreaPageJumpCommand =>
            _areaPageJumpCommand ?? (_areaPageJumpCommand = new ActionCommand(obj =>
            {
                // Only a boxed int is accepted, so a string such as "2" is ignored here.
                // PageJumpCommand parses text instead.
                if (obj is int)
                {
                    int pageNum = (int)obj;
                    AreaCurrentPage = pageNum;
                    // Keeps the displayed page number and the pager's page in step.
                    Areas.CurrentPageNum = pageNum;
                }
            }));

        private IViewCommand _selectTableCommand;
        public IViewCommand SelectTableCommand =>
            _selectTableCommand ?? (_selectTableCommand = new ActionCommand(obj =>
            {
                // The table is stored before the callback runs, so a handler can already read
                // SelectedTable.
                if (obj is TableItemModel)
                {
                    TableItemModel table = obj as TableItemModel;
                    SelectedTable = table;
                    OnTableSelected?.Invoke(table);
                }
            }));

        private IViewCommand _pageJumpCommand;
        public IViewCommand PageJumpCommand =>
            _pageJumpCommand ?? (_pageJumpCommand = new ActionCommand(obj =>
            {
                int resultPage = 1;
                // Accepts any parameter whose string form parses as an int, e.g. "3" gives page 3.
                // Input that does not parse is ignored.
                if (int.TryParse(Convert.ToString(obj), out resultPage))
                {
                    // Assigns only when the page differs, to avoid setting the pager to the page
                    // it is already on. AreaCurrentPage is left unchanged.
                    if (Areas.CurrentPageNum != resultPage)
                    {
                        Areas.CurrentPageNum = resultPage;
                    }
                }
            }));

        private TableItemModel _selectedTable;
        public TableItemModel SelectedTable
        {
            get { return _selectedTable; }
            set { _selectedTable = value; RaiseNotifyPropertyChanged("SelectedTable"); }
        }

        public AreaTableSelectWindowViewModel()
        {
            InitData();
        }

        private void FilterTables()
        {
            // Returns with FilteredTables unchanged when no area is selected.
            if (SelectedArea == null) return;

            // The whole-store entry loads every table in repository order. A real area loads
            // GetRanges(0, Id) ordered by tableOrder.
            var tables = SelectedArea.IsAll 
                ? restaurantTableRepository.GetRanges() 
                : restaurantTableRepository.GetRanges(0, SelectedArea.Id)?.OrderBy(T=>T.tableOrder);
            
            // A null result also leaves the current list in place.
            if (tables == null) return;
            
            var query = tables.AsEnumerable();

            if (SelectedArea != null && !SelectedArea.IsAll)
            {
                // Restricts the rows again to the selected area's uid on top of the repository's
                // area query.
                query = query.Where(t => t.RestaurantAreaUId == SelectedArea.Id);
            }

            if (!string.IsNullOrWhiteSpace(SearchKeyword))
            {
                // string.Contains is an ordinal, case-sensitive match, tried on both name and
                // number.
                query = query.Where(t => t.Name.Contains(SearchKeyword) || t.Number.Contains(SearchKeyword));
            }

            // Each row gets this view model so it can look up its area name. Replacing the whole
            // collection raises FilteredTables for the view.
            FilteredTables = new System.Collections.ObjectModel.ObservableCollection<TableItemModel>(query?.Select(t => new TableItemModel(t, this)));
        }

        private void InitData()
        {
            Areas = new ViewPager<AreaItemModel>();
            Areas.CurrentPageNum = 1;
            // The page size is set before LoadPage and SyncRefresh, so InitAreas computes its skip
            // with 9.
            Areas.PageSize = 9;
            
            Areas.LoadPage = new Func<ViewPager<AreaItemModel>, System.Collections.Generic.IEnumerable<AreaItemModel>>(this.InitAreas);
            
            Areas.SyncRefresh();

            // AllItems is filled by InitAreas. Selecting the whole-store entry here goes through
            // the SelectedArea setter, which performs the first table load.
            if (Areas.AllItems != null)
            {
                var areas = Areas.AllItems.FirstOrDefault(a => a.IsAll);

                if (areas != null)
                {
                    SelectedArea = areas;
                }
            }
        }

        /// <summary>
        /// Builds the full area list on every call: the localized "全店" entry at index 0 (IsAll, Id
        /// 0), then the repository areas from GetRangesBySortNo(0). It records the count and full
        /// list on the pager and returns only the current page. For example, 12 areas make 13
        /// items, so page 1 takes items 0–8 and page 2 skips 9 and takes the remaining 4.
        /// </summary>
        private System.Collections.Generic.IEnumerable<AreaItemModel> InitAreas(
            ViewPager<AreaItemModel> pager)
        {
            var list = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IRestaurantAreaRepsoitory>(false).GetRangesBySortNo(0);
            var areas = new System.Collections.Generic.List<AreaItemModel>();
            areas.Add(new AreaItemModel(PeltaLin.LocalizeExtensions.Localize("全店"), this, true));
            foreach (var item in list)
            {
                areas.Add(new AreaItemModel(item, this));
            }
            // The count includes the synthetic whole-store entry.
            pager.DatasCount = areas.Count;
            pager.AllItems = areas;
            int skipCount = (pager.CurrentPageNum - 1) * pager.PageSize;						
            return areas.Skip(skipCount).Take(pager.PageSize);			
        }
    }

    /// <summary>
    /// One bindable area button. The whole-store variant has Id 0 and IsAll true; the other variant
    /// copies an area's uid and name.
    /// </summary>
    public class AreaItemModel : Bindable
    {
        public AreaItemModel()
        {
        }

        public AreaItemModel(String name, AreaTableSelectWindowViewModel viewModel, bool isAll)
        {
            _viewModel = viewModel;
            Name = name;
            IsAll = isAll;
            Id = 0;
        }

        public AreaItemModel(RestaurantArea area, AreaTableSelectWindowViewModel viewModel)
        {
            _viewModel = viewModel;
            Id = area.UId;
            Name = area.Name;
            IsAll = false;
        }

        public long Id { get; set; }

        private string _name;
        public String Name
        {
            get { return _name; }
            set { _name = value; RaiseNotifyPropertyChanged("Name"); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaiseNotifyPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// True only for the whole-store entry, which makes FilterTables load every table instead
        /// of one area's tables.
        /// </summary>
        public bool IsAll { get; set; }

        private AreaTableSelectWindowViewModel _viewModel;
    }

    /// <summary>
    /// One bindable table row built from a RestaurantTable.
    /// </summary>
    public class TableItemModel : Bindable
    {
        public TableItemModel()
        {
        }

        public TableItemModel(RestaurantTable table, AreaTableSelectWindowViewModel viewModel)
        {
            _viewModel = viewModel;
            Id = table.UId;
            AreaId = table.RestaurantAreaUId;
            TableNo = table.Number;
            TableName = table.Name;
            // A null seating quantity becomes 0.
            SeatCount = table.seatingQuantity ?? 0;

            // The area name is found by matching AreaId against the loaded areas. If nothing
            // matches, AreaName stays null and DisplayName falls back to the table name.
            if (viewModel?.Areas?.AllItems != null)
            {
                var area = viewModel.Areas.AllItems.FirstOrDefault(a => a.Id == AreaId);
                if (area != null)
                {
                    AreaName = area.Name;
                }
            }
        }

        public long Id { get; set; }
        public long AreaId { get; set; }

        private string _areaName;
        public string AreaName
        {
            get { return _areaName; }
            // Also raises DisplayName, because DisplayName is composed from this value.
            set { _areaName = value; RaiseNotifyPropertyChanged("AreaName"); RaiseNotifyPropertyChanged("DisplayName"); }
        }

        private string _tableNo;
        public string TableNo
        {
            get { return _tableNo; }
            set { _tableNo = value; RaiseNotifyPropertyChanged("TableNo"); }
        }

        private string _tableName;
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; RaiseNotifyPropertyChanged("TableName"); RaiseNotifyPropertyChanged("DisplayName"); }
        }

        private int _seatCount;
        public int SeatCount
        {
            get { return _seatCount; }
            set { _seatCount = value; RaiseNotifyPropertyChanged("SeatCount"); }
        }

        /// <summary>
        /// For example, SeatCount 4 gives "4人桌".
        /// </summary>
        public string SeatInfo => $"{SeatCount}人桌";

        /// <summary>
        /// With both names present, area "Hall" and table "T8" give "Hall-T8". Otherwise the table
        /// name alone is used, or "" when it is null.
        /// </summary>
        public string DisplayName => (!string.IsNullOrWhiteSpace(AreaName) && !string.IsNullOrWhiteSpace(TableName)) 
            ? $"{AreaName}-{TableName}" 
            : TableName ?? string.Empty;

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaiseNotifyPropertyChanged("IsSelected"); }
        }

        private AreaTableSelectWindowViewModel _viewModel;
    }
}
