/*
 * Lets a user pick a restaurant area and then a table, showing each table with its occupancy
 * status, order total and dish status. InitData loads the areas and sets up two pagers whose
 * LoadPage delegates, InitAreas and InitTables, produce the visible page; InitTables calls
 * BuildAreaTableWithStatus, which joins tables, status records and pending orders. Choosing an
 * area (RefreshArea), a filter (FilterTableState) or typing a Keyword changes the shared selection
 * state and reloads the table pager. InitData has to run first because Tables is created there,
 * and FilterSelected has to be set before tables load because InitTables and
 * BuildAreaTableWithStatus read it without a null check. The uid selections mark tables as
 * checked, and SelectTable hands the chosen table to the constructor's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using PeltaLin.UIKit.Util;
using PeltaLin.Core;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    /// <summary>
    /// 区域和桌子
    /// </summary>
    public partial class AreaTableSelectViewModel : PeltaLin.Core.Bindable, IDisplayRefresh
    {
        /// <summary>
        /// Pager for the area tiles; its first item is always the whole-store entry added by
        /// InitAreas.
        /// </summary>
        private ViewPager<ChineseFoodAreaViewModel> areas;
        /// <summary>
        /// Pager for the table tiles; InitData assigns it to the field directly, so no change
        /// notification is raised then.
        /// </summary>
        private ViewPager<TableSelectViewModel> tables;
        /// <summary>
        /// Area whose tables are shown; a null area or a null CurrentArea gives a null area uid,
        /// which BuildAreaTableWithStatus treats as the whole store.
        /// </summary>
        private ChineseFoodAreaViewModel areaSelected;
        /// <summary>
        /// Filter whose Status decides which tables are built and whose TableCount becomes the
        /// table pager's total.
        /// </summary>
        private TableFilterViewModel filterSelected;
        /// <summary>
        /// 用于快捷定位输入的搜索框
        /// </summary>
        private string keyword;

        /// <summary>
        ///  选择桌子后调用的回到方法
        /// </summary>
        /// <value>The table action.</value>
        private Action<TableSelectViewModel> tableAction { get; set; }

        /// <summary>
        /// 台桌筛选列表
        /// </summary>
        private List<TableFilterViewModel> tableFilters = new List<TableFilterViewModel>();


        /// <summary>
        /// 进入类型
        /// </summary>
        /// <value>The entry.</value>
        public AreaTableSelectEntry Entry { get; set; }

        /// <summary>
        /// The callback is invoked by SelectTable; entry decides which filters InitTableFilters
        /// creates.
        /// </summary>
        public AreaTableSelectViewModel(Action<TableSelectViewModel> action, AreaTableSelectEntry entry)
        {
            this.tableAction = action;
            // Starts with no single selected status, so no table is pre-checked unless
            // SetSelectedTableStatusUid is called.
            this.selectedTableStatusUid = null;
            this.Entry = entry;
        }

        /// <summary>
        /// Copied onto each built table's IsShowCheckBox while BuildAreaTableWithStatus runs, so a
        /// change shows only after the next table refresh.
        /// </summary>
        public bool IsSingleChecked { get; set; }

        /// <summary>
        /// 区域和桌子
        /// </summary>
        public ViewPager<ChineseFoodAreaViewModel> Areas
        {
            get => areas;
            set
            {
                areas = value;
                this.RaiseNotifyPropertyChanged(() => this.Areas);
            }
        }


        /// <summary>
        /// 桌号
        /// </summary>
        public ViewPager<TableSelectViewModel> Tables
        {
            get => tables;
            set
            {
                tables = value;
                this.RaiseNotifyPropertyChanged(() => this.Tables);
            }
        }


        /// <summary>
        /// 台桌筛选列表
        /// </summary>
        public List<TableFilterViewModel> TableFilters
        {
            get => tableFilters;
            set
            {
                tableFilters = value;
                this.RaiseNotifyPropertyChanged(() => this.TableFilters);
            }
        }

        /// <summary>
        /// 选中的区域
        /// </summary>
        public ChineseFoodAreaViewModel AreaSelected
        {
            get => areaSelected;
            // Setting this does not refresh anything; RefreshArea assigns it and then reloads the
            // filter counts and the tables itself.
            set => areaSelected = value;
        }

        /// <summary>
        /// 选中的台桌显示筛选
        /// </summary>
        public TableFilterViewModel FilterSelected
        {
            get => filterSelected;
            set => filterSelected = value;
        }


        /// <summary>
        /// 用于快捷定位输入的搜索框
        /// </summary>
        public string Keyword
        {
            get => keyword;
            set
            {
                keyword = value;
                this.RaiseNotifyPropertyChanged(() => this.Keyword);
                // Every keyword change reloads the table page through InitTables; Tables exists
                // only after InitData.
                Tables.Refresh(true);
            }
        }

        #region 初始化操作，显示区域及台桌信息
        /// <summary>
        /// 所有的区域
        /// </summary>
        private IEnumerable<RestaurantArea> allArea { get; set; }

        /// <summary>
        /// 初始化区域平铺显示数据
        /// </summary>
        /// <param name="pager">Pager.</param>
        private IEnumerable<ChineseFoodAreaViewModel> InitAreas(ViewPager<ChineseFoodAreaViewModel> pager)
        {
            // The whole-store entry goes first, so DatasCount is the number of areas plus one.
            var datas = new List<ChineseFoodAreaViewModel>();
            //第一个是全部
            datas.Add(new ChineseFoodAreaViewModel("全店".Localize(), this, true));
            foreach (var area in allArea)
            {
                datas.Add(new ChineseFoodAreaViewModel(area, this));
            }
            pager.DatasCount = datas.Count;
            pager.AllItems = datas;
            // Zero-based start of the requested page, e.g. page 2 with PageSize 9 skips 9 entries
            // and returns entries 10 to 18.
            int currentIndex = (pager.CurrentPageNum - 1) * pager.PageSize;
            return datas.Skip(currentIndex).Take(pager.PageSize);
        }

        /// <summary>
        /// 初始化台桌平铺数据显示
        /// </summary>
        /// <param name="pager">Pager.</param>
        private IEnumerable<TableSelectViewModel> InitTables(ViewPager<TableSelectViewModel> pager)
        {
            //获取需要显示的桌子数据
            var areaId = AreaSelected?.CurrentArea?.UId;
            var tableSelectViewModels = BuildAreaTableWithStatus(areaId);

            //使用关键词进行快搜
            if (!string.IsNullOrEmpty(this.Keyword))
            {
                // Case-insensitive substring match after trimming trailing spaces from the
                // keyword, so "a1 " matches a table named "A12".
                tableSelectViewModels = tableSelectViewModels.Where(o => o.Name.ToLower().Contains(this.Keyword.ToLower().TrimEnd(' '))).ToList();
            }

            //需要精确查询桌子的全部数量
            pager.DatasCount = FilterSelected.TableCount;

            // The total set just above comes from the filter's count, not from the
            // keyword-filtered list, so the page total does not shrink while searching.
            int currentIndex = (pager.CurrentPageNum - 1) * pager.PageSize;
            return tableSelectViewModels.Skip(currentIndex).Take(pager.PageSize);
        }

        /// <summary>
        /// 获取某个区域内的桌子,并提供桌子状态以及订单价格
        /// </summary>
        /// <returns>The area table with status.</returns>
        /// <param name="areaUid">Area uid.</param>
        private IEnumerable<TableSelectViewModel> BuildAreaTableWithStatus(long? areaUid)
        {

            // All repository queries below run inside this thread connection block, which is
            // disposed when the list is returned. Without an area, tables come back sorted by area
            // and then by table order; with an area, only by table order.
            using (DBThreadConnection.GetThreadConnection(default(Databases), 1000))
            {
                //根据区域id查询该区域下的所有桌子
                var tables = areaUid == null ? ObjectsContainer.GetObject<IRestaurantTableRepository>()
                                .GetRanges(0)?.OrderBy(T => T.RestaurantAreaUId)?.ThenBy(T => T.tableOrder) :
                                ObjectsContainer.GetObject<IRestaurantTableRepository>()
                                .GetRanges(0, areaUid.Value)?.OrderBy(T => T.tableOrder);
                //查询当前桌子的状态信息
                var tableStatusRepos = ObjectsContainer.GetObject<ITableStatusRepository>();
                //根据筛选条件，得到某一区域内的全部桌子的状态信息
                var areaTableStatus = tableStatusRepos.GetRanges(areaUid, FilterSelected.Status == TableInStatus.Normal ? TableInStatus.AllStatus : FilterSelected.Status)?.Where(T => T.Status != TableInStatus.Deleted);
                // The status query above uses AllStatus when the filter is the empty-table filter,
                // so occupied tables are known and can be left out; deleted statuses are always
                // dropped.
                var pendingOrderRepos = ObjectsContainer.GetObject<IPendingOrderRepository>();
                //获取所有桌子状态绑定的状态下的订单
                var areaTablePendingOrders = pendingOrderRepos.GetPendinOrderByTableStatusUids(areaTableStatus?.Select(T => T.Uid).ToList());

                var tableSelectViewModels = new List<TableSelectViewModel>();
                //查询所有正在出餐的订单
                var urgentProductionTableStatusUids = ChineseFoodSpaceManageViewModel.Current.GetUrgentProductionTableStatusUids();
                // Used only for Ordered statuses below; a served status takes precedence over
                // urgent production.
                var servedTableStatusUids = tableStatusRepos.GetAllServedTableStatusUids();
                // With no tables, or a null result, an empty list is returned and no renaming
                // happens.
                if (tables != null && tables.Count() > 0)
                {
                    //影藏并据筛选条件只显示对应的桌子
                    foreach (var table in tables)
                    {
                        TableSelectViewModel vm = null;
                        bool isRanges = false;
                        if (areaTableStatus != null)
                        {
                            // One table can match several status records; each non-excluded match
                            // yields its own entry, which the grouping loop below later renames
                            // with a suffix.
                            foreach (var status in areaTableStatus)
                            {
                                if (status.TableUid == table.UId)
                                {
                                    isRanges = true;
                                    // Matched statuses are skipped when Paid or Deleted, or when
                                    // the filter is the empty-table filter, but isRanges is still
                                    // set, so such a table also gets no plain entry.
                                    if (status.Status != TableInStatus.Paid && status.Status != TableInStatus.Deleted && FilterSelected.Status != TableInStatus.Normal)
                                    {
                                        // The status entry is built on table.Clone() rather than
                                        // on table itself; CurrentTable.Name is what the suffix
                                        // loop later rewrites.
                                        vm = new TableSelectViewModel(allArea.FirstOrDefault(T => T.UId == table.RestaurantAreaUId), table.Clone() as RestaurantTable, status, this);
                                        // Total of the pending order bound to this status, or 0
                                        // when there is none.
                                        vm.TotalAmount = areaTablePendingOrders.FirstOrDefault(T => T.TableStatusUid == status.Uid)?.TotalAmount ?? 0;
                                        vm.IsShowCheckBox = IsSingleChecked;
                                        if (status.Status == TableInStatus.Ordered)
                                        {
                                            if (servedTableStatusUids.Any(T => T == status.Uid))
                                            {
                                                vm.DishesStatus = DishesStatus.ServeOfFood;
                                            }
                                            else if (urgentProductionTableStatusUids.Any(T => T == status.Uid))
                                            {
                                                vm.DishesStatus = DishesStatus.UrgentProduction;
                                            }
                                            else
                                            {
                                                vm.DishesStatus = DishesStatus.Normal;
                                            }
                                        }
                                        else
                                        {
                                            vm.DishesStatus = DishesStatus.Normal;
                                        }
                                    
                                        // The single uid used when changing tables is checked
                                        // first; the multi-selection list is consulted only when
                                        // that does not match.
                                        if (selectedTableStatusUid != null && status.Uid == selectedTableStatusUid)
                                        {
                                            vm.IsChecked = true;
                                        }
                                        else if (selectedTableStatusUids != null && selectedTableStatusUids.Any())
                                        {
                                            if (selectedTableStatusUids.Contains(vm.Status?.Uid ?? 0))
                                            {
                                                vm.IsChecked = true;
                                            }
                                        }
                                        tableSelectViewModels.Add(vm);
                                    }
                                }
                            }
                        }
                        // A table with no matching status record is shown only under the
                        // all-status or empty-table filter, as an unoccupied table with normal
                        // dish status.
                        if (!isRanges)
                        {
                            //没有已占用的状态
                            if (FilterSelected.Status == TableInStatus.AllStatus || FilterSelected.Status == TableInStatus.Normal)
                            {
                                vm = new TableSelectViewModel(allArea.FirstOrDefault(T => T.UId == table.RestaurantAreaUId), table, this);
                                vm.DishesStatus = DishesStatus.Normal;
                                vm.IsShowCheckBox = IsSingleChecked;
                                tableSelectViewModels.Add(vm);
                            }
                        }
                    }

                    // Entries are grouped by table uid; only status entries can repeat, since an
                    // unoccupied table yields at most one entry.
                    foreach (var o in tableSelectViewModels.GroupBy(o => o.CurrentTable.UId).ToList())
                    {
                        if (o.Count() > 1)
                        {
                            var index = 1;
                            foreach (var item in o.ToList())
                            {
                                // Suffixes number the group from 1 in the order the statuses were
                                // enumerated, so a table "A1" with two statuses becomes "A1-" plus
                                // NumberToLetter(1) and "A1-" plus NumberToLetter(2).
                                string letter = AppConvert.NumberToLetter(index++);

                                // An empty letter or an empty name leaves that entry's name
                                // unchanged.
                                if (!string.IsNullOrEmpty(letter) && !string.IsNullOrEmpty(item.Name))
                                {
                                    item.Name = item.Name + "-" + letter;
                                    if (item.CurrentTable != null)
                                    {
                                        item.CurrentTable.Name = item.Name;
                                    }
                                }
                            }
                        }
                    }
                }
                return tableSelectViewModels;
            }

        }

        /// <summary>
        /// 初始化台桌筛选显示
        /// </summary>
        private void InitTableFilters()
        {
            var filters = new List<TableFilterViewModel>();
            // The cancel-pre-order entry offers only the pre-order-printed filter and runs its
            // check command immediately.
            if (Entry == AreaTableSelectEntry.CancelPreOrder)
            {
                var fVM = TableFilterViewModel.Create("已预结".Localize(), TableInStatus.PreOrderTicketPrinted, this, false, TableShowType.Normol);
                filters.Add(fVM);
                fVM.CheckCommand.RunCommand();
            }
            else
            {
                filters.Add(TableFilterViewModel.Create("全部".Localize(), TableInStatus.AllStatus, this, true, TableShowType.Normol));
                filters.Add(TableFilterViewModel.Create("空桌".Localize(), TableInStatus.Normal, this, false, TableShowType.Normol));
                // This filter and the next both use Ordered, so they show the same tables and the
                // same count.
                filters.Add(TableFilterViewModel.Create("已开台".Localize(), TableInStatus.Ordered, this, false, TableShowType.Normol));
                //已下单
                filters.Add(TableFilterViewModel.Create("已下单".Localize(), TableInStatus.Ordered, this, false, TableShowType.Normol));
                //待清台
                filters.Add(TableFilterViewModel.Create("待清台".Localize(), TableInStatus.ToBeCleared, this, false, TableShowType.Normol));
            }
            // Assigned through the property so bound views are notified of the new list.
            TableFilters = filters;
        }

        /// <summary>
        /// 初始化右上角各种状态的数量
        /// </summary>
        private void InitTableCountInFilters()
        {
            var tableRepos = ObjectsContainer.GetObject<ITableStatusRepository>();
            var areaId = AreaSelected?.CurrentArea?.UId;
            // Counts are looked up by the filter status cast to int; a status missing from the
            // result yields the default pair, so its filter count is the default value.
            var yonggongCount = tableRepos.GetStatusCount(areaId);
            foreach (var filter in TableFilters)
            {
                var statuCount = yonggongCount.FirstOrDefault(o => o.Key == (int)filter.Status);
                filter.TableCount = statuCount.Value;
            }
        }

        /// <summary>
        /// 初始化区域信息
        /// </summary>
        public void InitData()
        {

            var areaRepository = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();
            // Areas are loaded once here; InitAreas and the table builders reuse this collection
            // until InitData runs again.
            allArea = areaRepository.GetRangesBySortNo(0);
            this.Areas = new ViewPager<ChineseFoodAreaViewModel>();
            this.Areas.LoadPage = this.InitAreas;
            this.Areas.PageSize = 9;
            this.Areas.CurrentPageNum = 1;
            this.tables = new ViewPager<TableSelectViewModel>();
            // Placeholder total that InitTables replaces with the selected filter's count on the
            // first load.
            this.tables.DatasCount = 25;
            this.tables.LoadPage = this.InitTables;
            InitTableFilters();
            // Must follow InitTableFilters, since it only fills counts for filters already in
            // TableFilters.
            InitTableCountInFilters();
        }
        #endregion


        /// <summary>
        /// 选中台桌筛选状态
        /// </summary>
        public void FilterTableState(TableFilterViewModel filter, TableShowType tableShowType)
        {
            if (filter == null)
            {
                return;
            }
            // The new filter's TableCount becomes the pager total the next time InitTables runs.
            this.FilterSelected = filter;
            // Exactly one filter ends up checked, compared by reference.
            foreach (var item in TableFilters)
            {
                if (item == filter)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
            //显示第一页的数据
            this.Tables.CurrentPageNum = 1;
        }

        /// <summary>
        /// 添加筛选条件
        /// </summary>
        /// <param name="tableFilter">Table filter.</param>
        public void AddTableFilter(TableFilterViewModel tableFilter)
        {
            //筛选条件为空，则初始化
            if (TableFilters == null)
            {
                TableFilters = new List<TableFilterViewModel>();
            }
            // Appends without a duplicate check; List.Add raises no property notification, so
            // views bound to TableFilters are not told.
            TableFilters.Add(tableFilter);
        }

        /// <summary>
        /// 连台快速开台
        /// </summary>
        public void ShowLorroDor()
        {
        }

        /// <summary>
        /// 刷新对应的区域
        /// </summary> 
        /// <param name="newArea">New area.</param>
        public void RefreshArea(ChineseFoodAreaViewModel newArea)
        {
            //region为空，不处理
            if (newArea == null)
            {
                return;
            }
            this.AreaSelected = newArea;
            // Areas are matched by uid through null-conditionals, so entries without a CurrentArea
            // match one another.
            foreach (var area in this.Areas.AllItems)
            {
                if (area.CurrentArea?.UId == newArea.CurrentArea?.UId)
                {
                    area.IsChecked = true;
                }
                else
                {
                    area.IsChecked = false;
                }
            }
            // The status counts are recalculated for the new area before the tables are reloaded,
            // because the table pager takes its total count from the selected filter's count.
            InitTableCountInFilters();
            Tables.Refresh(true);
        }

        /// <summary>
        /// 刷新台桌界面
        /// </summary>
        /// <param name="inFirstPage">是否应该显示在第一页，默认是False</param>
        public void TableRefresh(bool inFirstPage = false)
        {
            // Reloads the current page by default; pass true to return to the first page.
            this.Tables.Refresh(inFirstPage);
        }

        /// <summary>
        /// 换台时候选择的台桌状态Uid
        /// </summary>
        /// <value>The selectedT able status uid.</value>
        private long? selectedTableStatusUid { get; set; }


        /// <summary>
        /// 设置当前选择的台桌状态Uid  【用于换台】
        /// </summary>
        /// <param name="uid">Uid.</param>
        public void SetSelectedTableStatusUid(long? uid)
        {
            // BuildAreaTableWithStatus checks the table whose status has this uid; pass null to
            // clear.
            this.selectedTableStatusUid = uid;
        }

        /// <summary>
        /// 选中的
        /// </summary>
        public List<long> selectedTableStatusUids { get; set; }

        /// <summary>
        /// 添加选中的
        /// </summary>
        public void AddTableStatusUid(long uid)
        {
            // The list is created lazily, and the Contains check keeps each uid at most once.
            if (selectedTableStatusUids == null)
            {
                selectedTableStatusUids = new List<long>();
            }
            if (!selectedTableStatusUids.Contains(uid))
            {
                selectedTableStatusUids.Add(uid);
            }
        }
        /// <summary>
        /// Does nothing when no list exists yet or the uid is absent.
        /// </summary>
        public void RemoveTableStatusUid(long uid)
        {
            if (selectedTableStatusUids == null)
            {
                return;
            }
            if (selectedTableStatusUids.Contains(uid))
            {
                selectedTableStatusUids.Remove(uid);
            }
        }

        /// <summary>
        /// Zero when nothing has been added yet.
        /// </summary>
        public int GetSelectedTableStatusCount()
        {
            return selectedTableStatusUids?.Count ?? 0;
        }

        /// <summary>
        /// Returns the held list itself, which is null until AddTableStatusUid is first called.
        /// </summary>
        public List<long> GetSelectedTableStatuses()
        {
            return selectedTableStatusUids;
        }

        /// <summary>
        /// 台桌选中
        /// </summary>
        /// <param name="table">Table.</param>
        public void SelectTable(TableSelectViewModel table)
        {
            // Does nothing when the constructor was given a null callback.
            this.tableAction?.Invoke(table);
        }


    }

}
