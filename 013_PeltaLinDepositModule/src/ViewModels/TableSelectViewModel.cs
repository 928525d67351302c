/*
 * Loads restaurant areas and their tables from the repositories into a two-level tree of view
 * models and tracks which area and table are selected. Choosing an area marks it alone as selected
 * and shows its tables in CurrentTables. A table can be chosen in two ways. RefreshTableSub, used
 * by a table's SelectCommand, records CurrentTableSub only. RefreshTable records CurrentTable and
 * tells the parent DoDepositViewModel to refresh. Both clear the selection flag on every other
 * table in all areas.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.DepositModule.ViewModels
{
    public class TableSelectViewModel : Bindable
    {

        private ObservableCollection<AreaItemViewModel> areas;
        /// <summary>
        ///     所有区域
        /// </summary>
        public ObservableCollection<AreaItemViewModel> Areas
        {
            get { return areas; }
            set
            {
                areas = value;
                RaiseNotifyPropertyChanged("Areas");
            }
        }

        private DoDepositViewModel parentViewModel { get; set; }

        /// <summary>
        /// InitData runs before the parent is assigned. This works because InitData and RefreshArea
        /// never touch parentViewModel.
        /// </summary>
        public TableSelectViewModel(DoDepositViewModel doDepositViewModel)
        {
            InitData();
            parentViewModel = doDepositViewModel;
        }

        /// <summary>
        ///     加载界面数据
        /// </summary>
        private void InitData()
        {
            var areaResource = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();
            // When no areas come back, Areas stays null, and every Refresh method below then
            // returns without doing anything.
            var areaDatas = areaResource.GetRangesBySortNo(0);

            if (areaDatas == null || areaDatas.Count() <= 0)
            {
                return;
            }

            var resource = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            var d = resource.GetRanges(0, new long[]{});

            // A null table result becomes an empty list, so the areas are still built, just with
            // no tables.
            var datas = d?.ToList() ?? new List<RestaurantTable>();

            // 获取有效区域
            var areas = new List<AreaItemViewModel>();

            foreach (var area in areaDatas)
            {
                // Tables are matched to an area by RestaurantAreaUId. A table whose area is not in
                // areaDatas is never shown.
                var newArea = new AreaItemViewModel(this, area, datas.Where(T => T.RestaurantAreaUId == area.UId));
                areas.Add(newArea);
            }

            Areas = new ObservableCollection<AreaItemViewModel>(areas);

            var item = Areas.FirstOrDefault();
            // item cannot be null here: at least one area exists, so at least one view model was
            // added. Selecting the first area fills CurrentTables with its tables.
            item.IsSelected = true;
            this.RefreshArea(item);
        }

        private ObservableCollection<TableItemViewModel> currentTables;
        /// <summary>
        ///     当前选择区域的所有桌台
        /// </summary>
        public ObservableCollection<TableItemViewModel> CurrentTables
        {
            get { return currentTables; }
            set
            {
                currentTables = value;
                RaiseNotifyPropertyChanged("CurrentTables");
            }
        }

        /// <summary>
        ///     当前选中桌台
        /// </summary>
        public TableItemViewModel CurrentTable { get; set; }
        /// <summary>
        ///     当前选中的桌台
        /// </summary>
        public TableItemViewModel CurrentTableSub { get; set; }

        /// <summary>
        ///     选择区域事件
        /// </summary>
        /// <param name="areaItem"></param>
        public void RefreshArea(AreaItemViewModel areaItem)
        {
            // Selection is exclusive and matched by Uid. If no area matches, every area ends up
            // deselected and CurrentTables keeps its old value.
            if (Areas == null || areaItem == null)
                return;

            foreach (var item in Areas)
            {
                item.IsSelected = areaItem.Uid == item.Uid;

                if (item.IsSelected)
                {
                    // This can become null when the chosen area has no tables, because
                    // AreaItemViewModel leaves Tables unset in that case.
                    CurrentTables = item.Tables;
                }
            }
        }

        //可用选中桌台
        public void RefreshTableSub(TableItemViewModel tableItem)
        {
            // Every table in every area is scanned, so a table in another area is deselected too.
            // CurrentTableSub is set to the item passed in, not to the matching instance in the
            // list.
            if (Areas == null || tableItem == null)
                return;

            foreach (var itemArea in Areas)
            {
                if (itemArea.Tables != null && itemArea.Tables.Count > 0)
                {
                    foreach (var itemTabel in itemArea.Tables)
                    {
                        if (tableItem.Uid == itemTabel.Uid)
                        {
                            itemTabel.IsSelected = true;
                            CurrentTableSub = tableItem;
                        }
                        else
                        {
                            itemTabel.IsSelected = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        ///     选择桌台事件
        /// </summary>
        /// <param name="tableItem"></param>
        public void RefreshTable(TableItemViewModel tableItem)
        {
            // Selection works as in RefreshTableSub, but it records CurrentTable and then
            // refreshes the parent, so the parent sees the new table.
            if (Areas == null || tableItem == null)
                return;

            foreach (var itemArea in Areas)
            {
                if (itemArea.Tables != null && itemArea.Tables.Count > 0)
                {
                    foreach (var itemTabel in itemArea.Tables)
                    {
                        if (tableItem.Uid == itemTabel.Uid)
                        {
                            itemTabel.IsSelected = true;
                            CurrentTable = tableItem;
                        }
                        else
                        {
                            itemTabel.IsSelected = false;
                        }
                    }
                }
            }

            parentViewModel.Refresh();
        }
    }

    public class AreaItemViewModel : Bindable
    {
        private TableSelectViewModel parentViewModel { get; set; }

        public long Uid { get; set; }

        public string Name { get; set; }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        private ObservableCollection<TableItemViewModel> tables;
        /// <summary>
        ///     当前区域包含的所有桌台
        /// </summary>
        public ObservableCollection<TableItemViewModel> Tables
        {
            get { return tables; }
            set
            {
                tables = value;
                RaiseNotifyPropertyChanged("Tables");
            }
        }

        /// <summary>
        /// Tables is assigned only when at least one table is given. An area with none keeps Tables
        /// null, which the Refresh methods check for.
        /// </summary>
        public AreaItemViewModel(TableSelectViewModel tableSelectViewModel, RestaurantArea area, IEnumerable<RestaurantTable> tables)
        {
            this.Uid = area.UId;
            this.Name = area.Name;
            parentViewModel = tableSelectViewModel;
            if (tables != null && tables.Count() > 0)
            {
                var newTables = new List<TableItemViewModel>();
                foreach (var table in tables)
                {
                    var newTable = new TableItemViewModel(tableSelectViewModel, this, table);
                    newTables.Add(newTable);
                }
                Tables = new ObservableCollection<TableItemViewModel>(newTables);
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command is created on every read. It does nothing when the item is already
                // selected. Otherwise it sets the flag at once, and RefreshArea then sets the
                // flags on every area again.
                return new ActionCommand((obj) =>
                {
                    if (!IsSelected)
                    {
                        IsSelected = true;
                        parentViewModel.RefreshArea(this);
                    }
                });
            }
        }
    }

    public class TableItemViewModel : Bindable
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public string AreaName
        {
            // Without an owning area this falls back to a localized placeholder name, and AreaUid
            // below falls back to 0.
            get { return areaItemViewModel?.Name ?? LocalizeExtensions.Localize("未知区域"); }
        }

        public long AreaUid
        {
            get { return areaItemViewModel?.Uid ?? 0; }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (!IsSelected)
                    {
                        IsSelected = true;
                        // This goes through RefreshTableSub, so choosing a table from its own
                        // command does not refresh DoDepositViewModel.
                        parentViewModel.RefreshTableSub(this);
                    }
                });
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        private TableSelectViewModel parentViewModel { get; set; }
        private AreaItemViewModel areaItemViewModel { get; set; }

        public TableItemViewModel(TableSelectViewModel tableSelectViewModel, AreaItemViewModel areaItemViewModel, RestaurantTable table)
        {
            Uid = table.UId;
            Name = table.Name;
            parentViewModel = tableSelectViewModel;
            this.areaItemViewModel = areaItemViewModel;
        }

    }
}
