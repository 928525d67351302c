/*
 * Each filter screen loads its candidates when it is built, ticks those found in the choice object
 * handed in, and then either returns a new choice through the window's ScreenConfirmCommand or
 * leaves through CloseSubViewCommand. The category and brand screens copy the incoming dictionary
 * and edit the copy as rows are ticked. The promotion, supplier, price-schedule and combined
 * screens keep ticks in their rows and build a fresh uid-to-name dictionary on confirm. Most
 * confirms refuse an empty choice with a message, but the brand and combined screens pass an empty
 * one on. ScreenSinglePViewModel also serves a stand-alone picker through callbacks, and the two
 * uses are told apart by a null PageViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;

// The filter screens of the label window (held in no part as the module's classes; the window's
// sub-template selector and the screens' views name them). Each is shown over the page with the
// page's current choice, and hands the new choice to the window's ScreenConfirmCommand.
namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>Choice of categories, walking down from the top level.</summary>
    public class ScreenCategoryViewModel : Bindable
    {
        private ObservableCollection<CategoryItemViewModel> categoryList;
        private string haveSelectString;
        private string currentCategoryName;

        public ScreenCategoryViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // The incoming dictionary is copied, so ticking here never touches the page's choice
            // until it is confirmed; anything else, null included, starts empty.
            SelectCategoryDic = obj is Dictionary<long, string> dic ? new Dictionary<long, string>(dic) : new Dictionary<long, string>();
            ClickCategoryList = new List<KeyValuePair<long, string>>();
            // Uid 0 stands for the top level, where the path is empty.
            LoadCategoryList(0);
            UpdateHaveSelect();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        private Dictionary<long, string> SelectCategoryDic { get; set; }
        /// <summary>The path walked down, top level first.</summary>
        private List<KeyValuePair<long, string>> ClickCategoryList { get; set; }

        public ObservableCollection<CategoryItemViewModel> CategoryList
        {
            get { return categoryList; }
            set
            {
                categoryList = value;
                RaiseNotifyPropertyChanged("CategoryList");
            }
        }

        public string HaveSelectString
        {
            get { return haveSelectString; }
            set
            {
                haveSelectString = value;
                RaiseNotifyPropertyChanged("HaveSelectString");
            }
        }

        public string CurrentCategoryName
        {
            get { return currentCategoryName; }
            set
            {
                currentCategoryName = value;
                RaiseNotifyPropertyChanged("CurrentCategoryName");
            }
        }

        /// <summary>
        /// True once the user has walked below the top level. It is derived, so ItemBackCommand and
        /// OpenChildren raise it by hand.
        /// </summary>
        public bool IsChildCategory { get { return ClickCategoryList.Count > 0; } }

        public IViewCommand CloseCommand
        {
            // Closing goes through the window without handing anything back, so the page keeps its
            // previous choice.
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        /// <summary>Confirms the ticked categories; at least one is needed.</summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectCategoryDic.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何分类，请确认！"));
                        return;
                    }
                    // The dictionary itself is handed on, including the ancestor categories added
                    // while ticking.
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, SelectCategoryDic);
                });
            }
        }

        /// <summary>Goes up one level.</summary>
        public IViewCommand ItemBackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // At the top level there is nothing to go back to.
                    if (ClickCategoryList.Count == 0)
                        return;
                    ClickCategoryList.RemoveAt(ClickCategoryList.Count - 1);
                    // With path A, B, going back drops B and reloads A's children under A's name.
                    // Dropping the last entry reloads the top level with uid 0 and an empty name.
                    var parent = ClickCategoryList.Count == 0 ? 0 : ClickCategoryList[ClickCategoryList.Count - 1].Key;
                    CurrentCategoryName = ClickCategoryList.Count == 0 ? string.Empty : ClickCategoryList[ClickCategoryList.Count - 1].Value;
                    LoadCategoryList(parent);
                    RaiseNotifyPropertyChanged("IsChildCategory");
                });
            }
        }

        private void LoadCategoryList(long parentUid)
        {
            // Rebuilt on every move, with ticks taken from SelectCategoryDic, so they survive
            // leaving a level and coming back; a null result gives an empty list.
            var categories = ObjectsContainer.GetObject<ICategoryRepository>().GetCategoriesForLabelPrint(parentUid, false) ?? Enumerable.Empty<Category>();
            // ParentModel is set by the initializer after the constructor has set the tick through
            // the field, so building rows reports nothing back.
            CategoryList = new ObservableCollection<CategoryItemViewModel>(categories.Select(c => new CategoryItemViewModel(c, SelectCategoryDic.ContainsKey(c.uid)) { ParentModel = this }));
        }

        private void UpdateHaveSelect()
        {
            // The count includes the ancestors added by AddToSelectedCategoryDic.
            HaveSelectString = string.Format(LocalizeExtensions.Localize("已选中{0}款"), SelectCategoryDic.Count);
        }

        /// <summary>
        /// Ticks or clears a category; while any category of the shown level is ticked, the
        /// categories of the path above it are ticked too.
        /// </summary>
        internal void AddToSelectedCategoryDic(bool isSelected, long uid, string name)
        {
            if (isSelected)
                SelectCategoryDic[uid] = name;
            else
                SelectCategoryDic.Remove(uid);
            // Only the rows now shown are checked. With path A, B showing C and D, ticking C makes
            // the choice C, A, B, and clearing C while D is unticked removes A and B again.
            bool anyShownSelected = CategoryList.Any(o => SelectCategoryDic.ContainsKey(o.Uid));
            foreach (var item in ClickCategoryList)
            {
                if (anyShownSelected)
                    SelectCategoryDic[item.Key] = item.Value;
                else
                    SelectCategoryDic.Remove(item.Key);
            }
            UpdateHaveSelect();
        }

        internal void OpenChildren(long uid, string name)
        {
            // The path and the title change before the child level loads.
            ClickCategoryList.Add(new KeyValuePair<long, string>(uid, name));
            CurrentCategoryName = name;
            LoadCategoryList(uid);
            RaiseNotifyPropertyChanged("IsChildCategory");
        }

        /// <summary>One category of the list.</summary>
        public class CategoryItemViewModel : Bindable
        {
            private bool isSelected;

            public CategoryItemViewModel(Category category, bool isSelect)
            {
                Uid = category.uid;
                Name = category.name;
                IsParentNode = category.IsParentNode;
                // The field is set rather than the property, so the constructor does not call
                // AddToSelectedCategoryDic.
                isSelected = isSelect;
            }

            public long Uid { get; set; }
            public string Name { get; set; }
            public bool IsParentNode { get; set; }
            public ScreenCategoryViewModel ParentModel { get; set; }

            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    isSelected = value;
                    // ParentModel is null only during construction; after that, every change
                    // updates the screen's dictionary.
                    ParentModel?.AddToSelectedCategoryDic(value, Uid, Name);
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }

            /// <summary>Opens the category's children.</summary>
            public IViewCommand ItemSelectCommand
            {
                get
                {
                    return new ActionCommand(obj =>
                    {
                        // Leaves have no children to open; ticking goes through IsSelected
                        // instead.
                        if (IsParentNode)
                            ParentModel?.OpenChildren(Uid, Name);
                    });
                }
            }
        }
    }

    /// <summary>Choice of brands.</summary>
    public class ScreenBrandViewModel : Bindable
    {
        private string haveSelectString;

        public ScreenBrandViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Copied like the category choice, so ticks are made on the copy.
            SelectBrandDic = obj is Dictionary<long, string> dic ? new Dictionary<long, string>(dic) : new Dictionary<long, string>();
            var brands = ObjectsContainer.GetObject<IProductBrandRepository>().GetAllBrandsForLabelPrint() ?? Enumerable.Empty<ProductBrand>();
            // A brand without BrandUid is looked up and ticked under key 0.
            BrandList = new ObservableCollection<BrandItemViewModel>(brands.Select(b => new BrandItemViewModel(b, SelectBrandDic.ContainsKey(b.BrandUid ?? 0)) { ParentModel = this }));
            UpdateHaveSelect();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        private Dictionary<long, string> SelectBrandDic { get; set; }

        public ObservableCollection<BrandItemViewModel> BrandList { get; private set; }

        public string HaveSelectString
        {
            get { return haveSelectString; }
            set
            {
                haveSelectString = value;
                RaiseNotifyPropertyChanged("HaveSelectString");
            }
        }

        private void UpdateHaveSelect()
        {
            HaveSelectString = string.Format(LocalizeExtensions.Localize("已选中{0}个品牌"), SelectBrandDic.Count);
        }

        internal void AddToBrandDic(bool isSelected, long uid, string name)
        {
            // Keyed by uid, so ticking the same brand twice keeps one entry.
            if (isSelected)
                SelectBrandDic[uid] = name;
            else
                SelectBrandDic.Remove(uid);
            UpdateHaveSelect();
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        /// <summary>Confirms the ticked brands (none means every brand).</summary>
        public IViewCommand ConfirmCommand
        {
            // The screen's own copy is handed on as the new choice.
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, SelectBrandDic)); }
        }
    }

    /// <summary>
    /// Choice of stock-in/out records. The records and their products come from the shop back
    /// end's stock-flow service (IStockFlowServices), which is not built (its stock-flow objects
    /// are held in no part): the list stays empty and the search says so.
    /// </summary>
    public class ScreenStockFlowViewModel : Bindable
    {
        /// <summary>
        /// The range starts at midnight today and ends now.
        /// </summary>
        private DateTime startDate = DateTime.Now.Date;
        private DateTime endDate = DateTime.Now;

        public ScreenStockFlowViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            Choice = new StockFlowChoice();
            StockFlowList = new ObservableCollection<StockFlowItemViewModel>();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        private StockFlowChoice Choice { get; set; }

        public ObservableCollection<StockFlowItemViewModel> StockFlowList { get; private set; }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaiseNotifyPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaiseNotifyPropertyChanged("EndDate");
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Every search empties the list and shows the no-data message. Choice is not
                    // cleared, so earlier ticks still count on confirm.
                    StockFlowList.Clear();
                    LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查无数据！"));
                });
            }
        }

        internal void AddToStockFlowDic(bool isSelected, long uid, string text)
        {
            // Keyed by uid, so a record ticked twice is held once.
            if (isSelected)
                Choice.Names[uid] = text;
            else
                Choice.Names.Remove(uid);
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // At least one record must be ticked. The whole Choice object, names and
                    // product uids, is handed on.
                    if (Choice.Names.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何记录，请确认！"));
                        return;
                    }
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, Choice);
                });
            }
        }

        /// <summary>The chosen records and the products on them.</summary>
        public class StockFlowChoice
        {
            /// <summary>
            /// Both collections are created with the object and have no setters, so they are filled
            /// in place.
            /// </summary>
            public Dictionary<long, string> Names { get; } = new Dictionary<long, string>();
            public List<long> ProductUids { get; } = new List<long>();
        }
    }

    /// <summary>Choice of promotions, with a search on their names.</summary>
    public class ScreenPromotionViewModel : Bindable
    {
        private string searchText;

        public ScreenPromotionViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Used only to tick the rows; the confirm builds a new dictionary.
            var selected = obj as Dictionary<long, string> ?? new Dictionary<long, string>();
            // A null rule list gives an empty screen.
            var rules = new ModuleRepository().GetPromotionRuleForLabelPrint() ?? Enumerable.Empty<PromotionRuleLabelPriceTag>();
            PromotionList = new ObservableCollection<PromotionItemViewModel>(rules.Select(r =>
            {
                var item = new PromotionItemViewModel { CurrPromotionRule = r, IsSelected = selected.ContainsKey(r.UId) };
                // Every promotion starts visible.
                item.SetIsVisibility(true);
                return item;
            }));
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ObservableCollection<PromotionItemViewModel> PromotionList { get; private set; }

        /// <summary>Shows only the promotions whose name contains the text.</summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                foreach (var item in PromotionList)
                    item.SetIsVisibility(string.IsNullOrEmpty(value) || (item.Name ?? string.Empty).Contains(value));
                RaiseNotifyPropertyChanged("SearchText");
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Ticked rows count even when the search hides them.
                    var chosen = PromotionList.Where(o => o.IsSelected).ToDictionary(o => o.Uid, o => o.Name);
                    if (chosen.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何促销，请确认！"));
                        return;
                    }
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, chosen);
                });
            }
        }
    }

    /// <summary>
    /// Picks products from a search with several matches: on the single-product page (the chosen
    /// product's uid goes to the page) or in the stand-alone picker window (the callbacks).
    /// </summary>
    public class ScreenSinglePViewModel : Bindable
    {
        private string inputKey;
        /// <summary>
        /// Set by one constructor or the other and never changed afterwards. A null searchProducts
        /// turns searching off.
        /// </summary>
        private readonly Func<string, List<Product>> searchProducts;
        private readonly Action<List<Product>> confirmProducts;
        private readonly Action closeAction;
        private readonly Action cancelAction;

        public ScreenSinglePViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Page mode searches the repository with the same 500-row limit as the list page's
            // search box.
            searchProducts = key => new ModuleRepository().GetProductMatching(key, null, false, false, maxQueryCount: 500);
            ProductList = new ObservableCollection<SinglePItemViewModel>();
            // The text the list page handed over is searched at once, so the picker opens with the
            // matches already shown.
            InputKey = obj as string;
            Search();
        }

        public ScreenSinglePViewModel(string inputKey, IEnumerable<Product> products, Func<string, List<Product>> searchProducts,
            Action<List<Product>> confirmProducts, Action closeAction, Action cancelAction = null)
        {
            // Stand-alone mode leaves PageViewModel null, which is how CloseCommand and
            // ConfirmCommand tell the two modes apart.
            this.searchProducts = searchProducts;
            this.confirmProducts = confirmProducts;
            this.closeAction = closeAction;
            this.cancelAction = cancelAction;
            ProductList = new ObservableCollection<SinglePItemViewModel>();
            // The field is set directly, so no change is raised during construction, and the given
            // products are shown without a search.
            this.inputKey = inputKey;
            Show(products);
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ObservableCollection<SinglePItemViewModel> ProductList { get; private set; }

        private bool? isShowStock;

        /// <summary>Stock is shown only to cashiers allowed to see it (asked once).</summary>
        public bool IsShowStock
        {
            get
            {
                // The cashier check runs on the first read only, and its answer is cached for the
                // life of the screen.
                if (!isShowStock.HasValue)
                    isShowStock = LabelPricePrintHelper.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SHOWSTOCKED));
                return isShowStock.Value;
            }
        }

        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
            }
        }

        public IViewCommand SearchCommand
        {
            get { return new ActionCommand(obj => Search()); }
        }

        private void Search()
        {
            // A blank box or a missing search function leaves the current list as it is.
            if (string.IsNullOrWhiteSpace(inputKey) || searchProducts == null)
                return;
            Show(searchProducts(inputKey.Trim()));
        }

        private void Show(IEnumerable<Product> products)
        {
            // Every search replaces the rows, so ticks are lost; a null result leaves the list
            // empty.
            ProductList.Clear();
            foreach (var p in products ?? Enumerable.Empty<Product>())
                ProductList.Add(new SinglePItemViewModel { CurrProduct = p, ParentModel = this });
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Page mode leaves through the window; stand-alone mode runs cancelAction
                    // before closeAction.
                    if (PageViewModel != null)
                    {
                        LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null);
                        return;
                    }
                    cancelAction?.Invoke();
                    closeAction?.Invoke();
                });
            }
        }

        /// <summary>Hands the ticked products over (the page takes them one by one).</summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only ticked rows count, in list order, so the first ticked row is the one
                    // sent through ScreenConfirmCommand.
                    var chosen = ProductList.Where(o => o.IsSelected).Select(o => o.CurrProduct).ToList();
                    if (chosen.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品进行打印，请确认！"));
                        return;
                    }
                    if (PageViewModel != null)
                    {
                        var page = PageViewModel;
                        // The first uid goes through ScreenConfirmCommand, and the rest are then
                        // added one by one to the list page found in ContentViewModel, which drops
                        // products already listed. If ContentViewModel is not that page, only the
                        // first product is listed.
                        LabelPricePrintHelper.RunCommand(page.ScreenConfirmCommand, chosen[0].uId);
                        foreach (var product in chosen.Skip(1))
                            (page.ContentViewModel as LabelSingleProductViewModel)?.SetSelectProductDic(product.uId);
                        return;
                    }
                    // In stand-alone mode the whole list goes to the callback, and then the window
                    // is closed.
                    confirmProducts?.Invoke(chosen);
                    closeAction?.Invoke();
                });
            }
        }
    }

    /// <summary>Choice of price schedules (调价单) executed in a date range.</summary>
    public class ScreenPriceScheViewModel : Bindable
    {
        /// <summary>
        /// The range starts seven days back at midnight and ends now.
        /// </summary>
        private DateTime startDate = DateTime.Now.Date.AddDays(-7);
        private DateTime endDate = DateTime.Now;

        public ScreenPriceScheViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Kept to tick the rows after each search; this screen only reads it and never changes
            // it.
            SelectedDic = obj as Dictionary<long, string> ?? new Dictionary<long, string>();
            ScheduleList = new ObservableCollection<ScheduleItemViewModel>();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        private Dictionary<long, string> SelectedDic { get; set; }

        public ObservableCollection<ScheduleItemViewModel> ScheduleList { get; private set; }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaiseNotifyPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaiseNotifyPropertyChanged("EndDate");
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    int count;
                    // Executions are searched from midnight of the start day to the last second of
                    // the end day, so an end time of 14:30 becomes 23:59:59 of that day. Only the
                    // first page, of up to 100 schedules, is fetched.
                    var schedules = ObjectsContainer.GetObject<IPriceScheduleServices>().QueryProductPriceSchedules(new QueryProductPriceSchedulesRequest
                    {
                        startExecutionTime = startDate.Date,
                        endExecutionTime = endDate.Date.AddDays(1).AddSeconds(-1),
                        pageSize = 100
                    }, 0, 100, out count) ?? new List<ProductPriceSchedule>();
                    // Each search rebuilds the rows and takes the ticks from the incoming choice,
                    // so ticks made before a new search are lost.
                    ScheduleList.Clear();
                    foreach (var schedule in schedules)
                        ScheduleList.Add(new ScheduleItemViewModel(schedule, SelectedDic.ContainsKey(schedule.uid)));
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The new choice maps each uid to the shown title, date and remark.
                    var chosen = ScheduleList.Where(o => o.IsSelected).ToDictionary(o => o.Uid, o => o.Title);
                    if (chosen.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何调价单，请确认！"));
                        return;
                    }
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, chosen);
                });
            }
        }

        /// <summary>One price schedule of the list.</summary>
        public class ScheduleItemViewModel : Bindable
        {
            private bool isSelected;

            public ScheduleItemViewModel(ProductPriceSchedule schedule, bool isSelect)
            {
                Uid = schedule.uid;
                // The title joins the execution time, to the minute, and the remark with two
                // spaces.
                Title = schedule.executionTime.ToString("yyyy-MM-dd HH:mm") + "  " + schedule.remark;
                isSelected = isSelect;
            }

            public long Uid { get; private set; }
            public string Title { get; private set; }

            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    isSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }
    }

    /// <summary>Choice of the products collected (商品采集) in a date range.</summary>
    public class ScreenPCollectViewModel : Bindable
    {
        /// <summary>
        /// The range runs from midnight today to now.
        /// </summary>
        private DateTime startDate = DateTime.Now.Date;
        private DateTime endDate = DateTime.Now;

        public ScreenPCollectViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            CollectList = new ObservableCollection<QueryProductCollectReponseDetail>();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ObservableCollection<QueryProductCollectReponseDetail> CollectList { get; private set; }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaiseNotifyPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaiseNotifyPropertyChanged("EndDate");
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Cleared before the query, so an empty result leaves no old records behind.
                    CollectList.Clear();
                    // The end is widened to the last second of the end day, as on the
                    // price-schedule screen.
                    var records = ObjectsContainer.GetObject<IProductServices>().QueryProductCollect(new QueryProductCollectRequest
                    {
                        beginDateTime = startDate.Date,
                        endDateTime = endDate.Date.AddDays(1).AddSeconds(-1)
                    });
                    foreach (var record in records ?? Enumerable.Empty<QueryProductCollectReponseDetail>())
                        CollectList.Add(record);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        /// <summary>Confirms every record found.</summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CollectList.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查无数据！"));
                        return;
                    }
                    // Every record found is handed on, copied with ToList so that a later search
                    // cannot change the confirmed list.
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, CollectList.ToList());
                });
            }
        }
    }

    /// <summary>Choice of suppliers.</summary>
    public class ScreenSupplierViewModel : Bindable
    {
        public ScreenSupplierViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Used only to tick the rows.
            var selected = obj as Dictionary<long, string> ?? new Dictionary<long, string>();
            var suppliers = ObjectsContainer.GetObject<ISupplierRepository>().GetSupplierList() ?? Enumerable.Empty<Supplier>();
            // Rows carry their own ticks, and the screen reads them back on confirm.
            SupplierList = new ObservableCollection<SelectItemViewModel>(suppliers.Select(s => new SelectItemViewModel(s.uid, s.name, selected.ContainsKey(s.uid))));
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ObservableCollection<SelectItemViewModel> SupplierList { get; private set; }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null)); }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var chosen = SupplierList.Where(o => o.IsSelected).ToDictionary(o => o.Uid, o => o.Name);
                    if (chosen.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何供应商，请确认！"));
                        return;
                    }
                    LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, chosen);
                });
            }
        }
    }

    /// <summary>One entry of a tick list.</summary>
    public class SelectItemViewModel : Bindable
    {
        private bool isSelected;

        public SelectItemViewModel(long uid, string name, bool isSelect)
        {
            Uid = uid;
            Name = name;
            // Set through the field, so building a row raises no change.
            isSelected = isSelect;
        }

        public long Uid { get; private set; }
        public string Name { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>The combined filter of the batch page: brands and suppliers at once.</summary>
    public class AllScreenViewModel : Bindable
    {
        public AllScreenViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            // Anything but an AllScreenChoice, null included, starts with both lists unticked.
            var current = obj as AllScreenChoice ?? new AllScreenChoice();
            var brands = ObjectsContainer.GetObject<IProductBrandRepository>().GetAllBrandsForLabelPrint() ?? Enumerable.Empty<ProductBrand>();
            // Brands without BrandUid are keyed 0, as on the brand screen.
            BrandList = new ObservableCollection<SelectItemViewModel>(brands.Select(b => new SelectItemViewModel(b.BrandUid ?? 0, b.Brand, current.Brands.ContainsKey(b.BrandUid ?? 0))));
            var suppliers = ObjectsContainer.GetObject<ISupplierRepository>().GetSupplierList() ?? Enumerable.Empty<Supplier>();
            SupplierList = new ObservableCollection<SelectItemViewModel>(suppliers.Select(s => new SelectItemViewModel(s.uid, s.name, current.Suppliers.ContainsKey(s.uid))));
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ObservableCollection<SelectItemViewModel> BrandList { get; private set; }
        public ObservableCollection<SelectItemViewModel> SupplierList { get; private set; }

        public void CloseClick()
        {
            LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null);
        }

        /// <summary>Clears every tick.</summary>
        public void ResetAllScreen()
        {
            // Only the ticks are cleared; nothing is confirmed until ConfirmAllScreen runs.
            foreach (var item in BrandList.Concat(SupplierList))
                item.IsSelected = false;
        }

        public void ConfirmAllScreen()
        {
            // There is no empty check here: with nothing ticked, two empty dictionaries are handed
            // on.
            LabelPricePrintHelper.RunCommand(PageViewModel.ScreenConfirmCommand, new AllScreenChoice
            {
                Brands = BrandList.Where(o => o.IsSelected).ToDictionary(o => o.Uid, o => o.Name),
                Suppliers = SupplierList.Where(o => o.IsSelected).ToDictionary(o => o.Uid, o => o.Name)
            });
        }

        /// <summary>The brands and suppliers chosen.</summary>
        public class AllScreenChoice
        {
            /// <summary>
            /// Created with the object, so a default choice can be read without null checks.
            /// </summary>
            public Dictionary<long, string> Brands { get; set; } = new Dictionary<long, string>();
            public Dictionary<long, string> Suppliers { get; set; } = new Dictionary<long, string>();
        }
    }
}
