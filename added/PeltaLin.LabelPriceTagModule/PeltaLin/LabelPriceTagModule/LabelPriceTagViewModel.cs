using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// Host view model of the label and price-tag window (held in no part; the window, the pages
    /// and the filter screens call it): ContentViewModel is the current page (menu, batch list,
    /// single-product list or plan list), ContentSubViewModel the filter or option screen shown
    /// over it. A page asks for a filter with ShowSubView; the filter hands its choice to
    /// ScreenConfirmCommand, which passes it to the page the filter belongs to.
    /// </summary>
    public class LabelPriceTagViewModel : Bindable
    {
        private object contentViewModel;
        private object contentSubViewModel;
        private bool isShowSubView;
        private IViewCommand closeCommand;

        /// <summary>
        /// Opens on the menu in label mode; with products handed over by another screen (the
        /// stock-in list's V_BarcodePrint rows) it opens their single-product list, each row with
        /// its quantity as the number of copies.
        /// </summary>
        public LabelPriceTagViewModel(object objData)
        {
            ContentViewModel = new LabelPriceTagMainViewModel(this, true);
            var barcodePrints = (objData as IEnumerable<V_BarcodePrint>)?.Where(o => o?.P != null).ToList();
            if (barcodePrints != null && barcodePrints.Count > 0)
            {
                ChangeMainView(PrintPriceTagPageEnum.SingleProduct);
                (ContentViewModel as LabelSingleProductViewModel)?.AddBarcodePrints(barcodePrints);
            }
        }

        public object ContentViewModel
        {
            get { return contentViewModel; }
            set
            {
                contentViewModel = value;
                RaiseNotifyPropertyChanged("ContentViewModel");
            }
        }

        public object ContentSubViewModel
        {
            get { return contentSubViewModel; }
            set
            {
                contentSubViewModel = value;
                RaiseNotifyPropertyChanged("ContentSubViewModel");
            }
        }

        public bool IsShowSubView
        {
            get { return isShowSubView; }
            set
            {
                isShowSubView = value;
                RaiseNotifyPropertyChanged("IsShowSubView");
            }
        }

        /// <summary>The kind of the current page.</summary>
        public PrintPriceTagPageEnum CurrentPageMainType { get; set; }

        /// <summary>The kind of the filter screen shown (or last shown).</summary>
        public PrintPriceTagSubPageEnum CurrentPageSubType { get; set; }

        /// <summary>Label printing (true) or price-tag printing (false).</summary>
        public bool IsLabelPrint { get; set; }

        /// <summary>Title of the current page (the print queue shows it).</summary>
        public string Title { get; set; }

        /// <summary>
        /// True while a filter opened from a menu tile waits for its first choice: the page is
        /// built only when it is confirmed, and cancelling goes back to the menu.
        /// </summary>
        public bool IsShowSubViewFirst { get; set; }

        /// <summary>Start and end of the date range the date filters chose.</summary>
        public DateTime PageStartDate { get; set; }
        public DateTime PageEndDate { get; set; }

        /// <summary>Closes the window (set by the window).</summary>
        public IViewCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                closeCommand = value;
                RaiseNotifyPropertyChanged("CloseCommand");
            }
        }

        /// <summary>Shows the page of the given kind.</summary>
        public void ChangeMainView(PrintPriceTagPageEnum type)
        {
            CurrentPageMainType = type;
            switch (type)
            {
                case PrintPriceTagPageEnum.SingleProduct:
                    ContentViewModel = new LabelSingleProductViewModel(this);
                    break;
                case PrintPriceTagPageEnum.Batch:
                case PrintPriceTagPageEnum.StockFlow:
                case PrintPriceTagPageEnum.CreateDate:
                case PrintPriceTagPageEnum.Promotion:
                case PrintPriceTagPageEnum.PriceSchedule:
                case PrintPriceTagPageEnum.ProductCollect:
                case PrintPriceTagPageEnum.SupplierProduct:
                    ContentViewModel = new LabelPriceTagBatchViewModel(this);
                    break;
                case PrintPriceTagPageEnum.ProductPlanList:
                    ContentViewModel = new LabelPriceTagPlanViewModel(this);
                    break;
                default:
                    ContentViewModel = new LabelPriceTagMainViewModel(this, IsLabelPrint);
                    break;
            }
        }

        /// <summary>
        /// Shows the filter or option screen of the given kind over the page; <paramref name="obj"/>
        /// is the page's current choice for it (or the data the screen works on).
        /// </summary>
        public void ShowSubView(PrintPriceTagSubPageEnum type, object obj)
        {
            CurrentPageSubType = type;
            IsShowSubView = true;
            switch (type)
            {
                case PrintPriceTagSubPageEnum.Category:
                    ContentSubViewModel = new ScreenCategoryViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.StockFlow:
                    ContentSubViewModel = new ScreenStockFlowViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.CreateDate:
                    ContentSubViewModel = new ScreenCreateDateViewModel(this);
                    break;
                case PrintPriceTagSubPageEnum.Promotion:
                    ContentSubViewModel = new ScreenPromotionViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.SingleProduct:
                    ContentSubViewModel = new ScreenSinglePViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.PriceSchedule:
                    ContentSubViewModel = new ScreenPriceScheViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.ProductCollect:
                    ContentSubViewModel = new ScreenPCollectViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.Supplier:
                case PrintPriceTagSubPageEnum.SupplierProduct:
                    ContentSubViewModel = new ScreenSupplierViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.AllScreen:
                    ContentSubViewModel = new AllScreenViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.HearedColumnVisible:
                    ContentSubViewModel = new ColumnVisibleViewModel(this);
                    break;
                case PrintPriceTagSubPageEnum.ProductPlanList:
                    ContentSubViewModel = new ScreenPlanListViewModel(this, obj);
                    break;
                case PrintPriceTagSubPageEnum.PlanPrintForErp:
                    ContentSubViewModel = new PlanPrintViewModel(this, obj);
                    break;
                default:
                    ContentSubViewModel = new ScreenBrandViewModel(this, obj);
                    break;
            }
        }

        /// <summary>Closes the filter screen without a choice.</summary>
        public IViewCommand CloseSubViewCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    IsShowSubView = false;
                    ContentSubViewModel = null;
                    // A filter opened from a menu tile and cancelled leaves the menu shown.
                    if (IsShowSubViewFirst)
                    {
                        CurrentPageMainType = PrintPriceTagPageEnum.Main;
                        IsShowSubViewFirst = false;
                    }
                });
            }
        }

        /// <summary>
        /// Closes the filter screen and hands its choice (the command parameter) to the page.
        /// </summary>
        public IViewCommand ScreenConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    IsShowSubView = false;
                    ContentSubViewModel = null;
                    if (IsShowSubViewFirst)
                    {
                        ChangeMainView(CurrentPageMainType);
                        IsShowSubViewFirst = false;
                    }

                    var batch = ContentViewModel as LabelPriceTagBatchViewModel;
                    switch (CurrentPageSubType)
                    {
                        case PrintPriceTagSubPageEnum.Category:
                            batch?.SetSelectScreenDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.Brand:
                            batch?.SetSelectBrandDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.StockFlow:
                            batch?.SetSelectStockFlowDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.CreateDate:
                            batch?.SetByCreateDate();
                            break;
                        case PrintPriceTagSubPageEnum.Promotion:
                            batch?.SetSelectPromotionDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.PriceSchedule:
                            batch?.SetPriceScheduleDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.ProductCollect:
                            batch?.SetProductCollectDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.Supplier:
                        case PrintPriceTagSubPageEnum.SupplierProduct:
                            batch?.SetSelectSupplierDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.AllScreen:
                            batch?.SetAllScreen(obj);
                            break;
                        case PrintPriceTagSubPageEnum.HearedColumnVisible:
                            batch?.RefreshColumnVisible();
                            break;
                        case PrintPriceTagSubPageEnum.SingleProduct:
                            (ContentViewModel as LabelSingleProductViewModel)?.SetSelectProductDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.ProductPlanList:
                            (ContentViewModel as LabelPriceTagPlanViewModel)?.SetSelectPlanListDic(obj);
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// The default column flags of the batch list (one '0'/'1' per column, in the order the
        /// column screen stores them): every column shown except those the page type leaves out
        /// (the promotion columns outside the promotion page).
        /// </summary>
        public string GetHeaderColumnVisible()
        {
            char[] flags = "1".PadRight(13, '1').ToCharArray();
            if (CurrentPageMainType != PrintPriceTagPageEnum.Promotion)
            {
                flags[9] = '0';
                flags[11] = '0';
            }
            return new string(flags);
        }

        /// <summary>
        /// The rows of the given products for the print lists: category and brand names looked up
        /// once, one copy each.
        /// </summary>
        public ObservableCollection<ProductItemViewModel> GetProductItemForLabelPrint(List<Product> products, bool isSelected = false)
        {
            var result = new ObservableCollection<ProductItemViewModel>();
            if (products == null)
                return result;
            string[] categoryNames;
            string[] brandNames;
            LookUpNames(products, out categoryNames, out brandNames);
            for (int i = 0; i < products.Count; i++)
            {
                var p = products[i];
                result.Add(new ProductItemViewModel
                {
                    Uid = p.uId,
                    CategoryName = categoryNames[i],
                    BrandName = brandNames[i],
                    PrintNumber = 1,
                    SellPrice = p.sellPrice.ToString("0.00"),
                    Product = p,
                    IsSelected = isSelected
                });
            }
            return result;
        }

        /// <summary>The rows of a production plan's products (the plan fills in its quantities).</summary>
        public List<ProductPlanItemViewModel> GetProductItemForPlanPrint(List<Product> products, LabelPriceTagViewModel pageViewModel)
        {
            var result = new List<ProductPlanItemViewModel>();
            if (products == null)
                return result;
            string[] categoryNames;
            string[] brandNames;
            LookUpNames(products, out categoryNames, out brandNames);
            for (int i = 0; i < products.Count; i++)
            {
                var p = products[i];
                result.Add(new ProductPlanItemViewModel(pageViewModel, p.uId)
                {
                    Uid = p.uId,
                    CategoryName = categoryNames[i],
                    BrandName = brandNames[i],
                    PrintNumber = 1,
                    SellPrice = p.sellPrice.ToString("0.00"),
                    Product = p
                });
            }
            return result;
        }

        private static void LookUpNames(List<Product> products, out string[] categoryNames, out string[] brandNames)
        {
            var categoryUids = products.Select(o => o.categoryUId).Distinct().ToArray();
            var categories = new Dictionary<long, string>();
            if (categoryUids.Length > 0)
            {
                foreach (var c in ObjectsContainer.GetObject<ICategoryRepository>().GetCategoriesByUids(categoryUids) ?? Enumerable.Empty<Category>())
                    categories[c.uid] = c.name;
            }
            var brands = new Dictionary<long, string>();
            foreach (var b in ObjectsContainer.GetObject<IProductBrandRepository>().GetBrandsByProductUid(products.Select(o => o.uId).ToArray()) ?? Enumerable.Empty<ProductBrand>())
                brands[b.ProductUid] = b.Brand;
            categoryNames = products.Select(o => categories.ContainsKey(o.categoryUId) ? categories[o.categoryUId] : string.Empty).ToArray();
            brandNames = products.Select(o => brands.ContainsKey(o.uId) ? brands[o.uId] : string.Empty).ToArray();
        }
    }
}
