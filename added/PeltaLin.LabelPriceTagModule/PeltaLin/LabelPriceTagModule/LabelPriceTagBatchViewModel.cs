/*
 * Holds the product list of one batch-print page. A filter screen hands its choice to one of the
 * Set* methods, which stores the choice, shows its names and loads the matching products through
 * LoadRows into allProductList. That list is paged in memory, PageCurrCount rows at a time, into
 * CurrentProductList, while ticking, sorting and printing act on every product. The brand and
 * supplier choices are kept apart from the page's main choice, and changing them reruns the page's
 * own query with the stored main choice. ConfirmCommand prints through LabelPricePrintHelper and,
 * on the product-collect page, marks the printed collection records.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// The product list of the batch pages (held in no part as the module's class; the window's
    /// template selector and the list view call it): the products the page's filter chose
    /// (categories, brands, create date, promotions, price schedules, collected products,
    /// suppliers), 50 to a page, printed as labels or price tags with the print helper.
    /// </summary>
    public class LabelPriceTagBatchViewModel : Bindable
    {
        /// <summary>
        /// Rows per page. The constructor copies it into PageCurrCount, and ShowPage uses that
        /// copy.
        /// </summary>
        private const int PageSize = 50;

        private List<ProductItemViewModel> allProductList = new List<ProductItemViewModel>();
        private ObservableCollection<ProductItemViewModel> currentProductList = new ObservableCollection<ProductItemViewModel>();
        private ObservableCollection<string> showScreenList = new ObservableCollection<string>();
        private int pageTotalSize;
        private bool isSelectAll;
        private string columnVisible;

        /// <summary>The filter's choice: uid and shown name.</summary>
        private Dictionary<long, string> selectScreenDic = new Dictionary<long, string>();
        /// <summary>
        /// Brand choice, uid to name. It is kept across reloads and reaches the queries through
        /// BrandUids.
        /// </summary>
        private Dictionary<long, string> selectBrandDic = new Dictionary<long, string>();
        /// <summary>
        /// Supplier choice. The supplier page loads from it, and the promotion query also narrows
        /// by it.
        /// </summary>
        private Dictionary<long, string> selectSupplierDic = new Dictionary<long, string>();
        /// <summary>
        /// Product uid to adjusted price. SetPriceScheduleDic rebuilds it and copies the prices
        /// onto the rows while loading.
        /// </summary>
        private Dictionary<long, decimal> adjustPrices = new Dictionary<long, decimal>();
        /// <summary>Collection record uid of each collected product.</summary>
        private Dictionary<long, long> collectUids = new Dictionary<long, long>();

        public LabelPriceTagBatchViewModel(LabelPriceTagViewModel viewModel)
        {
            PageViewModel = viewModel;
            PageCurrCount = PageSize;
            // The title follows the page type at construction and is also written to the parent
            // view model's Title.
            Title = TitleOf(viewModel.CurrentPageMainType);
            viewModel.Title = Title;
            RefreshColumnVisible();
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public string Title { get; set; }

        public bool IsLabelPrint { get { return PageViewModel.IsLabelPrint; } }

        public string PrintConfirmBtnName
        {
            get
            {
                return PageViewModel.IsLabelPrint
                    ? LocalizeExtensions.Localize("Key_打印标签", "Full", "打印标签")
                    : LocalizeExtensions.Localize("Key_打印价签", "Full", "打印价签");
            }
        }

        private static string TitleOf(PrintPriceTagPageEnum page)
        {
            switch (page)
            {
                case PrintPriceTagPageEnum.StockFlow: return LocalizeExtensions.Localize("出入库记录");
                case PrintPriceTagPageEnum.CreateDate: return LocalizeExtensions.Localize("按新建时间");
                case PrintPriceTagPageEnum.Promotion: return LocalizeExtensions.Localize("促销商品");
                case PrintPriceTagPageEnum.PriceSchedule: return LocalizeExtensions.Localize("调价单");
                case PrintPriceTagPageEnum.ProductCollect: return LocalizeExtensions.Localize("商品采集");
                case PrintPriceTagPageEnum.SupplierProduct: return LocalizeExtensions.Localize("供应商商品");
                default: return LocalizeExtensions.Localize("批量打印");
            }
        }

        /// <summary>The filter screen of this page.</summary>
        private PrintPriceTagSubPageEnum FilterOf(PrintPriceTagPageEnum page)
        {
            switch (page)
            {
                case PrintPriceTagPageEnum.StockFlow: return PrintPriceTagSubPageEnum.StockFlow;
                case PrintPriceTagPageEnum.CreateDate: return PrintPriceTagSubPageEnum.CreateDate;
                case PrintPriceTagPageEnum.Promotion: return PrintPriceTagSubPageEnum.Promotion;
                case PrintPriceTagPageEnum.PriceSchedule: return PrintPriceTagSubPageEnum.PriceSchedule;
                case PrintPriceTagPageEnum.ProductCollect: return PrintPriceTagSubPageEnum.ProductCollect;
                case PrintPriceTagPageEnum.SupplierProduct: return PrintPriceTagSubPageEnum.Supplier;
                default: return PrintPriceTagSubPageEnum.Category;
            }
        }

        /// <summary>
        /// Holds the number of products, not pages. LoadRows sets it after every load, including a
        /// failed one.
        /// </summary>
        public int PageTotalSize
        {
            get { return pageTotalSize; }
            set
            {
                pageTotalSize = value;
                RaiseNotifyPropertyChanged("PageTotalSize");
            }
        }

        public int PageCurrCount { get; set; }

        /// <summary>All the products of the page's choice (every page of the list).</summary>
        public IEnumerable<ProductItemViewModel> AllProductList { get { return allProductList; } }

        public ObservableCollection<ProductItemViewModel> CurrentProductList
        {
            get { return currentProductList; }
            set
            {
                currentProductList = value;
                RaiseNotifyPropertyChanged("CurrentProductList");
            }
        }

        /// <summary>Names of the chosen filter entries, shown above the list.</summary>
        public ObservableCollection<string> ShowScreenList
        {
            get { return showScreenList; }
            set
            {
                showScreenList = value;
                RaiseNotifyPropertyChanged("ShowScreenList");
            }
        }

        public bool IsSelectAll
        {
            get { return isSelectAll; }
            set
            {
                isSelectAll = value;
                RaiseNotifyPropertyChanged("IsSelectAll");
            }
        }

        /// <summary>One '0'/'1' per list column (the column screen's order).</summary>
        public string ColumnVisible
        {
            get { return columnVisible; }
            private set
            {
                columnVisible = value;
                RaiseNotifyPropertyChanged("ColumnVisible");
            }
        }

        /// <summary>Reads the column flags again (after the column screen saved them).</summary>
        internal void RefreshColumnVisible()
        {
            ColumnVisible = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.LabelPriceTagModuleHeaderColumnVisible, PageViewModel.GetHeaderColumnVisible());
        }

        /// <summary>Ticks or clears every product of the choice, not only the page shown.</summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (var item in allProductList)
            {
                item.IsSelected = isChecked;
            }
            IsSelectAll = isChecked;
        }

        /// <summary>
        /// Sorts all the products by the column's property and shows the first page again; false
        /// when the rows have no such property (the grid sorts its page itself then).
        /// </summary>
        public bool TrySortAllProductsByColumn(string sortMemberPath, ListSortDirection direction)
        {
            // A null sortMemberPath becomes an empty name, which GetProperty does not match, so
            // the method returns false.
            var property = typeof(ProductItemViewModel).GetProperty(sortMemberPath ?? string.Empty);
            if (property == null)
                return false;
            Func<ProductItemViewModel, object> key = o => property.GetValue(o, null);
            // OrderBy is stable, so rows with equal keys keep their current order. The sorted list
            // replaces allProductList, and the view returns to page 1.
            allProductList = (direction == ListSortDirection.Ascending ? allProductList.OrderBy(key) : allProductList.OrderByDescending(key)).ToList();
            ShowPage(1);
            return true;
        }

        /// <summary>Shows the given page (1-based) of the products.</summary>
        public IViewCommand PageIndexChangedCommand
        {
            // Convert.ToInt32 turns a null parameter into 0, which ShowPage raises to page 1.
            get { return new ActionCommand(obj => ShowPage(Convert.ToInt32(obj))); }
        }

        private void ShowPage(int pageIndex)
        {
            if (pageIndex < 1)
                pageIndex = 1;
            // Example: page 3 skips 100 rows and takes 50. A page past the end gives an empty
            // list. A new collection is assigned so that the setter raises the change.
            CurrentProductList = new ObservableCollection<ProductItemViewModel>(allProductList.Skip((pageIndex - 1) * PageCurrCount).Take(PageCurrCount));
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main)); }
        }

        /// <summary>Opens the page's filter again with its current choice.</summary>
        public IViewCommand ScreenCategoryCommand
        {
            // Passes the current selectScreenDic so the filter reopens with the earlier choice.
            // FilterOf picks the filter screen from the page type.
            get { return new ActionCommand(obj => PageViewModel.ShowSubView(FilterOf(PageViewModel.CurrentPageMainType), selectScreenDic)); }
        }

        /// <summary>Opens the brand filter of the page.</summary>
        public IViewCommand ScreenBrandCommand
        {
            get { return new ActionCommand(obj => PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.Brand, selectBrandDic)); }
        }

        /// <summary>Opens the column settings.</summary>
        public IViewCommand ColumnSettingCommand
        {
            get { return new ActionCommand(obj => PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.HearedColumnVisible, null)); }
        }

        /// <summary>
        /// Prints the ticked products: labels, or price tags (a missing price-tag template sends
        /// the user to the menu's template panel); collected products are then marked printed.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The check and the prints run on allProductList, so ticked products on other
                    // pages are printed too. A failed check stops here.
                    if (!LabelPricePrintHelper.CheckProductListValid(allProductList))
                        return;
                    if (PageViewModel.IsLabelPrint)
                    {
                        LabelPricePrintHelper.PrintTag(allProductList, PageViewModel, "0");
                    }
                    else if (LabelPricePrintHelper.PrintPriceTag(allProductList, PageViewModel, "0") == 1)
                    {
                        // When PrintPriceTag returns 1, the command leaves without marking
                        // collected products: the view returns to the main page, and that page's
                        // settings command runs.
                        PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main);
                        // Read after ChangeMainView, so it is whatever content that switch
                        // installed. Content of any other type skips the settings command.
                        var main = PageViewModel.ContentViewModel as LabelPriceTagMainViewModel;
                        if (main != null)
                            LabelPricePrintHelper.RunCommand(main.ShowSettingCommand, null);
                        return;
                    }
                    // Runs only on the product-collect page when a choice is made. Ticked rows
                    // missing from collectUids are left out of the update.
                    if (PageViewModel.CurrentPageMainType == PrintPriceTagPageEnum.ProductCollect && selectScreenDic.Count > 0)
                    {
                        ObjectsContainer.GetObject<IProductServices>().UpdateProductCollect(new UpdateProductCollectRequest
                        {
                            uidList = allProductList.Where(o => o.IsSelected && collectUids.ContainsKey(o.Uid)).Select(o => collectUids[o.Uid]).ToList(),
                            printState = 1
                        });
                    }
                });
            }
        }

        private static Dictionary<long, string> AsDic(object obj)
        {
            // Any object that is not this dictionary type, null included, becomes an empty choice.
            return obj as Dictionary<long, string> ?? new Dictionary<long, string>();
        }

        private void SetScreen(Dictionary<long, string> dic)
        {
            // The dictionary is kept by reference, not copied. ShowScreenList gets its names in
            // the dictionary's enumeration order.
            selectScreenDic = dic;
            ShowScreenList = new ObservableCollection<string>(dic.Values);
        }

        /// <summary>The categories chosen.</summary>
        internal void SetSelectScreenDic(object obj)
        {
            SetScreen(AsDic(obj));
            // The query runs inside the LoadRows lambda, so it reads selectScreenDic and BrandUids
            // at load time, and LoadRows catches its errors.
            Load(() => new ModuleRepository().GetProductForLabelPriceTagPrint(null, selectScreenDic.Keys.ToArray(), null, BrandUids(), null));
        }

        /// <summary>The brands chosen (they narrow the page's other choice).</summary>
        internal void SetSelectBrandDic(object obj)
        {
            selectBrandDic = AsDic(obj);
            // The promotion and create-date pages rerun their own loads. Every other page goes
            // through SetSelectScreenDic with the stored selectScreenDic, so the brand choice is
            // combined with the existing main choice.
            switch (PageViewModel.CurrentPageMainType)
            {
                case PrintPriceTagPageEnum.Promotion:
                    SetSelectPromotionDic(selectScreenDic);
                    break;
                case PrintPriceTagPageEnum.CreateDate:
                    SetByCreateDate();
                    break;
                default:
                    SetSelectScreenDic(selectScreenDic);
                    break;
            }
        }

        private long[] BrandUids()
        {
            // Gives null instead of an empty array when no brand is chosen.
            return selectBrandDic.Count > 0 ? selectBrandDic.Keys.ToArray() : null;
        }

        /// <summary>The products created in the date range the create-date filter set.</summary>
        internal void SetByCreateDate()
        {
            // The single screen entry, with key 0, is only the range text shown above the list.
            SetScreen(new Dictionary<long, string> { { 0, PageViewModel.PageStartDate.ToString("yyyy-MM-dd HH:mm") + " ~ " + PageViewModel.PageEndDate.ToString("yyyy-MM-dd HH:mm") } });
            Load(() => new ModuleRepository().GetProductForLabelPriceTagPrint(new[] { PageViewModel.PageStartDate, PageViewModel.PageEndDate }, null, null, BrandUids(), null));
        }

        /// <summary>The products of the chosen suppliers.</summary>
        internal void SetSelectSupplierDic(object obj)
        {
            selectSupplierDic = AsDic(obj);
            SetScreen(selectSupplierDic);
            // Only the supplier uids are passed here; the brand choice is not.
            Load(() => new ModuleRepository().GetProductForLabelPriceTagPrint(selectSupplierDic.Keys.ToArray()));
        }

        /// <summary>The products of the chosen stock flows (the flow filter hands over their product uids).</summary>
        internal void SetSelectStockFlowDic(object obj)
        {
            var flows = obj as ScreenStockFlowViewModel.StockFlowChoice;
            SetScreen(flows?.Names ?? new Dictionary<long, string>());
            var productUids = flows?.ProductUids?.ToArray() ?? new long[0];
            // An empty uid list skips the repository and gives no rows.
            Load(() => productUids.Length == 0 ? new List<Product>() : new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, productUids, BrandUids(), null));
        }

        /// <summary>
        /// The products of the chosen promotions, with each product's promotion and promotion price.
        /// </summary>
        internal void SetSelectPromotionDic(object obj)
        {
            SetScreen(AsDic(obj));
            LoadRows(() =>
            {
                var repository = new ModuleRepository();
                var promotionProducts = repository.GetProductForLabelPriceTagPrint(selectScreenDic.Keys.ToArray(), BrandUids(), selectSupplierDic.Count > 0 ? selectSupplierDic.Keys.ToArray() : null) ?? new List<LabelPriceTagPromotionProduct>();
                // The loop below pairs rows[i] with promotionProducts[i] by index. That needs
                // GetProductItemForLabelPrint to return one row per product, in the same order.
                var rows = PageViewModel.GetProductItemForLabelPrint(promotionProducts.Select(o => o.CurrentProduct).ToList()).ToList();
                // Distinct keeps one lookup per product uid, even when a product appears in
                // several promotion entries.
                var prices = repository.GetPromotionInfo(promotionProducts.Select(o => o.CurrentProduct.uId).Distinct().ToArray()) ?? new Dictionary<long, List<PromotionProductPriceInfo>>();
                for (int i = 0; i < rows.Count; i++)
                {
                    var promotion = promotionProducts[i];
                    rows[i].PromotionUid = promotion.PromotionUid;
                    rows[i].PromotionName = promotion.PromotionName;
                    rows[i].PromotionDate = promotion.PromotionDate;
                    List<PromotionProductPriceInfo> infos;
                    if (prices.TryGetValue(promotion.CurrentProduct.uId, out infos))
                    {
                        // Prefers the price entry of this row's promotion and falls back to the
                        // product's first entry. A product with no entry leaves PromotionPrice
                        // unset.
                        var info = infos.FirstOrDefault(o => o.PromotionRuleUId == promotion.PromotionUid) ?? infos.FirstOrDefault();
                        if (info != null)
                            rows[i].PromotionPrice = info.DiscountPrice;
                    }
                }
                return rows;
            });
        }

        /// <summary>
        /// The products of the chosen price schedules, each with its adjusted price.
        /// </summary>
        internal void SetPriceScheduleDic(object obj)
        {
            SetScreen(AsDic(obj));
            // Rebuilt on every call, so prices from an earlier choice do not carry over.
            adjustPrices = new Dictionary<long, decimal>();
            var services = ObjectsContainer.GetObject<IPriceScheduleServices>();
            foreach (var scheduleUid in selectScreenDic.Keys)
            {
                // The schedules are queried here, before LoadRows, so an exception from the
                // service is not caught by LoadRows.
                var details = services.QueryProductPriceScheduleDetail(new QueryProductPriceScheduleDetailRequest { productPriceScheduleUid = scheduleUid }) ?? new List<ProductPriceScheduleDetail>();
                foreach (var detail in details)
                {
                    var price = detail.adjustPrices?.FirstOrDefault();
                    if (price != null)
                        adjustPrices[detail.productUid] = price.adjustPrice;
                }
            }
            // Only products that received an adjusted price are loaded.
            var productUids = adjustPrices.Keys.ToArray();
            LoadRows(() =>
            {
                var products = productUids.Length == 0 ? new List<Product>() : new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, productUids, BrandUids(), null);
                var rows = PageViewModel.GetProductItemForLabelPrint(products).ToList();
                foreach (var row in rows)
                {
                    decimal price;
                    if (adjustPrices.TryGetValue(row.Uid, out price))
                        row.AdjustPrice = price;
                }
                return rows;
            });
        }

        /// <summary>The collected products chosen (the collect filter hands over its records).</summary>
        internal void SetProductCollectDic(object obj)
        {
            var records = (obj as IEnumerable<QueryProductCollectReponseDetail>)?.ToList() ?? new List<QueryProductCollectReponseDetail>();
            // Screen entries are keyed by collection record uid, one per record, with the first
            // product name for that uid.
            SetScreen(records.GroupBy(o => o.uid).ToDictionary(o => o.Key, o => o.First().productName));
            var productUids = records.Select(o => o.productUid).Distinct().ToArray();
            LoadRows(() =>
            {
                var products = productUids.Length == 0 ? new List<Product>() : new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, productUids, BrandUids(), null);
                // Maps each product uid to the uid of its first record. It is set only after the
                // query succeeds, so a failed query leaves the previous map for ConfirmCommand.
                collectUids = records.GroupBy(o => o.productUid).ToDictionary(o => o.Key, o => o.First().uid);
                return PageViewModel.GetProductItemForLabelPrint(products).ToList();
            });
        }

        /// <summary>The combined filter's choice (brands, suppliers).</summary>
        internal void SetAllScreen(object obj)
        {
            var choice = obj as AllScreenViewModel.AllScreenChoice;
            // A parameter of any other type is ignored, and the list stays as it is.
            if (choice == null)
                return;
            // Both choices are stored before SetSelectBrandDic reloads, because the promotion
            // query reads selectSupplierDic.
            selectBrandDic = choice.Brands ?? new Dictionary<long, string>();
            selectSupplierDic = choice.Suppliers ?? new Dictionary<long, string>();
            SetSelectBrandDic(selectBrandDic);
        }

        private void Load(Func<List<Product>> query)
        {
            // A null product list from the query is treated as empty before it becomes rows.
            LoadRows(() => PageViewModel.GetProductItemForLabelPrint(query() ?? new List<Product>()).ToList());
        }

        private void LoadRows(Func<List<ProductItemViewModel>> query)
        {
            try
            {
                // The selection is reset before every load, because the new rows replace the old
                // ones.
                IsSelectAll = false;
                allProductList = query() ?? new List<ProductItemViewModel>();
            }
            catch (Exception ex)
            {
                // On failure the list is emptied and the error is logged and shown. The product
                // count and the first page are still refreshed below.
                allProductList = new List<ProductItemViewModel>();
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("查询商品列表出错：") + ex);
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查询失败：") + ex.Message);
            }
            PageTotalSize = allProductList.Count;
            ShowPage(1);
        }
    }
}
