/*
 * Drives the production-plan screen of the label and price-tag module. SetSelectPlanListDic takes
 * one ERP plan, indexes its items by product uid, loads the matching local products, copies plan
 * fields onto row view models and shows the first page. Paging happens in memory over
 * AllProductList at PageCurrCount rows per page, and PageIndexChangedCommand rebuilds
 * CurrentProductList for a chosen page. ConfirmCommand checks the rows and prints either labels or
 * price tags through LabelPricePrintHelper, depending on the owning LabelPriceTagViewModel.
 * ProductPlanItemViewModel is one row that carries plan quantity, print count and weight, and
 * opens a per-item print subview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using PeltaLin.Core;
using PeltaLin.LabelPriceTagModule.ViewModels;

using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure;

using PeltaLin.Infrastructure.Media;
using System.Windows.Threading;
using PeltaLin.UIKit;
using System.Media;
using PosTouch;
using System.Windows.Input;
using System.Collections;

namespace PeltaLin.LabelPriceTagModule
{
    public class LabelPriceTagPlanViewModel : Bindable
    {
        private LabelPriceTagViewModel PageViewModel { get; set; }

        /// <summary>
        /// Holds only the selected plan's uid mapped to its order number. It is handed to the
        /// screening subview, and its keys become the uid list for UpdateProductCollect.
        /// </summary>
        private Dictionary<long, string> SelectScreenDic { get; set; }
        /// <summary>
        /// Plan items keyed by productUid. This is the source for the product query and for the
        /// plan fields copied onto each row.
        /// </summary>
        private Dictionary<long, ProductPlanListItem> RecordPlanItemDic { get; set; }

        /// <summary>
        /// 展示筛选列表，不做任何操作
        /// </summary>
        public bool IsShowScreenList { get; set; }
        public string Title { get; set; }

        public string ScreenTitle { get; set; }

        /// <summary>
        /// Reads IsLabelPrint on every get, so the caption follows the owner's mode. No change
        /// notification is raised for it here.
        /// </summary>
        public string PrintConfirmBtnName
        {
            get
            {
                if (!PageViewModel.IsLabelPrint)
                    return LocalizeExtensions.Localize("Key_打印价签", "Full", "打印价签");
                else
                    return LocalizeExtensions.Localize("Key_打印标签", "Full", "打印标签");
            }
        }
        public string SpecDisplayName
        {
            get
            {
                // Every industry version other than V2_Retail_asstandard shows the spec/unit
                // heading, and that one version shows the article-number heading.
                if (PosClientContext.IndustryVersion != IndustryVersion.V2_Retail_asstandard)            
                    return LocalizeExtensions.Localize("Key_规格/单位", "Full", "规格/单位"); 
                else
                    return LocalizeExtensions.Localize("Key_货号", "Full", "货号");
            }
        }        
        private int pageTotalSize = 0;
        /// <summary>
        /// Total row count, set in LoadProductList and used as the upper bound when slicing a page.
        /// </summary>
        public int PageTotalSize
        {
            get
            {
                return pageTotalSize;
            }
            set
            {
                pageTotalSize = value;

                this.RaiseNotifyPropertyChanged("PageTotalSize");
            }
        }

        private int pageCurrCount = 0;
        /// <summary>
        /// Rows per page; the constructor sets it to 50.
        /// </summary>
        public int PageCurrCount
        {
            get
            {
                return pageCurrCount;
            }
            set
            {
                pageCurrCount = value;

                this.RaiseNotifyPropertyChanged("PageCurrCount");
            }
        }

        private int currModeIndex = 0;
        public int CurrModeIndex
        {
            get
            {
                return currModeIndex;
            }
            set
            {
                currModeIndex = value;

                this.RaiseNotifyPropertyChanged("CurrModeIndex");
            }
        }

        public IViewCommand PageIndexChangedCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The command parameter is taken as a 1-based page number.
                    var searchResult = Convert.ToInt32(obj);
                    WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在加载分页数据，请稍后！"), () =>
                    {
                        // A new collection is assigned rather than the old one cleared, so the
                        // setter raises the change notification for the list binding.
                        CurrentProductList = new ObservableCollection<ProductPlanItemViewModel>();

                        // Example: page 3 at 50 rows gives min 100 and max 150. With 120 rows in
                        // total, max is clipped to 120, so rows 100 to 119 are shown.
                        int min = (searchResult - 1) * PageCurrCount;
                        int max = searchResult * PageCurrCount;

                        // A list snapshot is taken so rows can be read by index.
                        var tempList = AllProductList.ToList();
                        if (max >= PageTotalSize)
                            max = PageTotalSize;

                        for (int i = min; i < max; i++)
                            CurrentProductList.Add(tempList[i]);

                        return true;
                    }, 0);
                });
            }
        }


        /// <summary>
        /// 所有的商品集
        /// </summary>
        private IEnumerable<ProductPlanItemViewModel> AllProductList
        {
            get; set;
        }

        private ObservableCollection<ProductPlanItemViewModel> currentProductList = null;
        public ObservableCollection<ProductPlanItemViewModel> CurrentProductList
        {
            get
            {
                return currentProductList;
            }
            set
            {
                currentProductList = value;
                this.RaiseNotifyPropertyChanged("CurrentProductList");
            }
        }

        private ObservableCollection<string> showScreenList = null;
        public ObservableCollection<string> ShowScreenList
        {
            get
            {
                return showScreenList;
            }
            set
            {
                showScreenList = value;
                this.RaiseNotifyPropertyChanged("ShowScreenList");
            }
        }

        private bool isSelectAll;
        public bool IsSelectAll
        {
            get
            {
                return isSelectAll;
            }
            set
            {
                isSelectAll = value;
                this.RaiseNotifyPropertyChanged("IsSelectAll");
            }
        }

        /// <summary>
        /// Sets IsSelected on every row across all pages, not only the visible page. IsSelectAll
        /// itself is left unchanged.
        /// </summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (var item in AllProductList)
            {
                item.IsSelected = isChecked;
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // Writes the backing field directly, so no change notification is raised for
                    // CurrentProductList before returning to the main view.
                    if (currentProductList != null)
                        currentProductList.Clear();
                    currentProductList = null;
                    PageViewModel?.ChangeMainView(PrintPriceTagPageEnum.Main);
                });
            }
        }
        public IViewCommand ScreenCategoryCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // The selected-plan dictionary is passed to the subview wrapped in an object
                    // array.
                    PageViewModel?.ShowSubView(PrintPriceTagSubPageEnum.ProductPlanList, new object[] { SelectScreenDic });
                });
            }
        }
        
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // Stops without printing when the helper rejects the list. Printing uses
                    // AllProductList, so rows on every page are included.
                    if (!LabelPricePrintHelper.CheckProductListValid(AllProductList))
                        return;

                    if (PageViewModel.IsLabelPrint)
                    {
                        LabelPricePrintHelper.PrintTag(AllProductList, PageViewModel, "0");
                    }
                    else
                    {
                        // When PrintPriceTag returns 1, the screen returns to the main view and,
                        // if that content is a LabelPriceTagMainViewModel, runs its
                        // ShowSettingCommand. The early return then skips the product-collect
                        // update below.
                        if (LabelPricePrintHelper.PrintPriceTag(AllProductList, PageViewModel, "0") == 1)
                        {
                            PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main);
                            if (PageViewModel.ContentViewModel is LabelPriceTagMainViewModel)
                                LabelPricePrintHelper.RunCommand((PageViewModel.ContentViewModel as LabelPriceTagMainViewModel).ShowSettingCommand, null);
                            return;
                        }
                    }
                    // Only on product-collect pages, after a label print or a price print that did
                    // not return 1, the selected plan uid is sent with printState 1.
                    if (PageViewModel.CurrentPageMainType == PrintPriceTagPageEnum.ProductCollect)
                    {
                        ObjectsContainer.GetObject<IProductServices>().UpdateProductCollect(new UpdateProductCollectRequest
                        {
                            uidList = SelectScreenDic.Keys.ToList(),
                            printState = 1
                        });
                    }
                });
            }
        }

        public LabelPriceTagPlanViewModel(LabelPriceTagViewModel viewModel)
        {
            PageViewModel = viewModel;
            ObjectsContainer.GetObject<ISystemSettingRepository>();
            IsShowScreenList = true;
            // Sets the default page size used by both the first-page load and
            // PageIndexChangedCommand.
            PageCurrCount = 50;
            Title = LocalizeExtensions.Localize("生产计划单列表"); 
            ScreenTitle = LocalizeExtensions.Localize("计划单");
            // Pushes the localized title to the owning view model as well as to this one.
            viewModel.Title = Title;
            this.RaiseNotifyPropertyChanged("Title");
        }

        internal void SetSelectPlanListDic(object obj)
        {
            // Any argument that is not a ProductPlanForErp is ignored, and the previous plan state
            // is kept.
            if (!(obj is ProductPlanForErp result))
            {
                return;
            }
            // Replaces the dictionary, so only one plan is ever selected at a time.
            SelectScreenDic = new Dictionary<long, string>() { { result.Uid, result.OrderNo } };

            ShowScreenList = new ObservableCollection<string>( SelectScreenDic.Values.ToArray() );
            var selectPlan = SelectScreenDic.Values.FirstOrDefault();
            var request = new QueryProductPlanListERPRequestModel();
            request.number = selectPlan;         
            // ToDictionary throws if two plan items share a productUid.
            RecordPlanItemDic = result.PlanItemList.ToDictionary(i => i.productUid, i => i);
            LoadProductList();
        }

        private void LoadProductList()
        {
            string errMsg = null;
            // The load runs inside LockForWPF with a waiting message. A false result from the
            // delegate is treated as failure, and a message box is shown only when an exception
            // supplied errMsg.
            if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在加载商品列表，请稍候！"), () =>
            {
                try
                {
                    // Selection and the list are reset first, so a failed load leaves an empty
                    // list instead of the previous plan's rows.
                    IsSelectAll = false;
                    this.AllProductList = new List<ProductPlanItemViewModel>();
                    GetTryLoadProductList();
                    PageTotalSize = AllProductList.Count();
                    CurrentProductList = new ObservableCollection<ProductPlanItemViewModel>();

                    // First page: max is clipped to the total. For example, 30 rows shows all 30,
                    // while 120 rows shows 50.
                    int max = PageCurrCount;

                    var tempList = AllProductList.ToList();
                    if (max >= PageTotalSize)
                        max = PageTotalSize;

                    for (int i = 0; i < max; i++)
                        CurrentProductList.Add(tempList[i]);
                    return true;
                }
                catch (Exception ex)
                {
                    // The message is kept for display after the worker delegate returns; the full
                    // exception goes to the log.
                    errMsg = ex.Message;
                    LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("查询商品列表出错：") + ex.ToString());
                    return false;
                }
            }, 0) == false)
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查询失败：") + errMsg);
                }
            }
        }

        /// <summary>
        /// 加载商品列表
        /// </summary>
        private void GetTryLoadProductList()
        {
            // Queries only by the plan's product uids; every other filter argument is null.
            ModuleRepository repo = new ModuleRepository();

            var allProductList = new List<Product>();
            allProductList = repo.GetProductForLabelPriceTagPrint(null, null, RecordPlanItemDic.Keys.ToArray(), null, null);
            var notExistProductType = new List<string>();
            var product = new List<Product>();
            // Walks plan items in dictionary order, keeping each found product. The names of plan
            // items with no local product are collected so they can be reported together.
            foreach (var item in RecordPlanItemDic)
            {
                var pro = allProductList.FirstOrDefault(o => o.uId == item.Key);
                if (pro != null)
                {
                    product.Add(pro);
                }
                else
                {
                    notExistProductType.Add(item.Value.productName);
                }

            }
            if (notExistProductType.Count()>0)
            {
                // Missing products are reported in one message box as a comma-joined list of
                // names, and loading continues with the products that were found.
                AppMessageBox.Show(LocalizeExtensions.Localize("商品数据有误，请确认："), string.Join(",", notExistProductType));
            }
            allProductList = null;
            // The owning view model turns the matched products into row view models.
            var productItem = PageViewModel.GetProductItemForPlanPrint(product, PageViewModel);
            foreach (var item in productItem)
            {
                // Copies plan data onto each row by product uid; a null plan-item uid becomes 0.
                if (RecordPlanItemDic.ContainsKey(item.Uid))
                {
                    var ss = RecordPlanItemDic[item.Uid];
                    item.UnitName = ss.productUnitName;
                    item.PlanItemId = ss.id;
                    item.PlanItemUid = ss.uid ?? 0;
                    item.PlanQuantity = ss.planQuantity;
                    item.PrintNum = ss.printNum;
                    item.WeightCount = ss.weightCount;
                }
            }

            // The list is assigned only at the end, so LoadProductList counts and pages the
            // finished rows.
            AllProductList = productItem;
        }
    }

    public class ProductPlanItemViewModel : ProductItemViewModel
    {
        public LabelPriceTagViewModel PageViewModel;
        /// <summary>
        /// Asks the product repository once, at construction, whether the product is weighed. The
        /// result fixes the row's print caption.
        /// </summary>
        public ProductPlanItemViewModel(LabelPriceTagViewModel pageViewModel, long productUid)
        {
            PageViewModel = pageViewModel;

            var repo = InstanceFactory.Current.GetInstance<IProductRepository>();
            IsWeightProduct = repo.IsWeighProduct(productUid);
        }

        public bool IsWeightProduct { get; set; }

        public string UnitName { get; set; }
        public int PlanItemId { get; set; }

        public long PlanItemUid { get; set; }
        public decimal PlanQuantity { get; set; }

        private int printNum;
        /// <summary>
        /// Raises a change notification so edits to the print count show in the row.
        /// </summary>
        public int PrintNum
        {
            get
            {
                return printNum;
            }
            set
            {
                printNum = value;
                this.RaiseNotifyPropertyChanged("PrintNum");
            }
        }

        private decimal weightCount;

        public decimal WeightCount
        {
            get
            {
                return weightCount;
            }
            set
            {
                weightCount = value;
                this.RaiseNotifyPropertyChanged("WeightCount");
            }
        }

        public string PrintCommandContext
        {
            get
            {
                // Non-weighed products show a plain print caption, and weighed ones show a
                // weigh-and-print caption.
                if (!IsWeightProduct)
                {
                    return LocalizeExtensions.Localize("打印"); 
                }
                return LocalizeExtensions.Localize("称重打印"); 
            }
        }
        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // Opens the PlanPrintForErp subview with this row as its only argument.
                    PageViewModel?.ShowSubView(PrintPriceTagSubPageEnum.PlanPrintForErp, new object[] { this });
                });
            }
        }
    }
}
