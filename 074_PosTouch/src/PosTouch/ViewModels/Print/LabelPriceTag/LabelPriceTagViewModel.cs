/*
 * Hosts the label and price-tag print screen: ContentViewModel holds the current main page, and
 * ContentSubViewModel holds an overlay filter page that is visible while IsShowSubView is true.
 * Menu commands set IsShowSubViewFirst and CurrentPageMainType before calling ShowSubView.
 * Confirming the filter builds that main page and passes the command parameter to the setter that
 * matches CurrentPageSubType, while cancelling resets the main type to Main. The screen starts on
 * the menu in label mode, and GetProductItemForLabelPrint turns products into printable rows
 * carrying category and brand names.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    public class LabelPriceTagViewModel : BaseWinFormViewModel<LabelPriceTagViewModel>
    {
        #region 页面相关属性

        private object contentViewModel;
        /// <summary>
        /// Typed as object so the same slot can hold the menu, batch or single-product page.
        /// </summary>
        public object ContentViewModel
        {
            get
            {
                return contentViewModel;
            }
            set
            {
                contentViewModel = value;
                this.NotifyPropertyChanged(T => T.ContentViewModel);
            }
        }
        private object contentSubViewModel;
        /// <summary>
        /// Cleared to null whenever the overlay closes, whether by cancel or by confirm.
        /// </summary>
        public object ContentSubViewModel
        {
            get
            {
                return contentSubViewModel;
            }
            set
            {
                contentSubViewModel = value;
                this.NotifyPropertyChanged(T => T.ContentSubViewModel);
            }
        }
        private bool isShowSubView;
        public bool IsShowSubView
        {
            get
            {
                return isShowSubView;
            }
            set
            {
                isShowSubView = value;
                this.NotifyPropertyChanged(T => T.IsShowSubView);
            }
        }
        /// <summary>
        /// 定义当前页面视图类型
        /// </summary>
        internal PrintPriceTagPageEnum CurrentPageMainType { get; set; }
        /// <summary>
        /// Still holds its value after the overlay closes, so ScreenConfirmCommand can tell which
        /// filter produced its parameter.
        /// </summary>
        internal PrintPriceTagSubPageEnum CurrentPageSubType { get; set; }

        /// <summary>
        /// 标签打印 ， 价签打印（true label，false tag）
        /// </summary>
        public bool IsLabelPrint { get; set; }

        /// <summary>
        /// 页面标题
        /// </summary>
        internal string Title { get;set; }
        /// <summary>
        /// 在主菜单点击子菜单时，是否要打开筛选条件
        /// </summary>
        public bool IsShowSubViewFirst { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LabelPriceTagViewModel()
        {
            // The screen opens on the menu in label mode.
            ContentViewModel = new LabelPriceTagMainViewModel(this, true);
        }


        /// <summary>
        /// 改变主页面视图
        /// </summary>
        /// <param name="type"></param>
        public void ChangeMainView(PrintPriceTagPageEnum type)
        {
            // The type is recorded before the page is built. Six of the filtered types share
            // LabelPriceTagBatchViewModel, and any other value, including Main, rebuilds the menu
            // with the current IsLabelPrint.
            CurrentPageMainType = type;
            switch ( type)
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
                    ContentViewModel = new LabelPriceTagBatchViewModel(this);
                    break;
                default:
                    ContentViewModel = new LabelPriceTagMainViewModel(this,IsLabelPrint);
                    break;
            }
        }

        /// <summary>
        /// 显示筛选条件页面
        /// </summary>
        /// <param name="type">筛选条件类型</param>
        public void ShowSubView(PrintPriceTagSubPageEnum type, object obj)
        {
            // Records the type and shows the overlay before creating the page. The creation-date
            // filter is built without obj, and a type with no case of its own, such as Brand, gets
            // the brand filter.
            CurrentPageSubType = type;
            IsShowSubView = true;
            switch (type)
            {
                case PrintPriceTagSubPageEnum.Category:
                    ContentSubViewModel = new ScreenCategoryViewModel(this,obj);
                    break;
                case PrintPriceTagSubPageEnum.StockFlow:
                    ContentSubViewModel = new ScreenStockFlowViewModel(this,obj);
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
                case PrintPriceTagSubPageEnum.PrintQueue:
                    ContentSubViewModel = new LabelQueueViewModel(this, obj);
                    break;
                default:
                    ContentSubViewModel = new ScreenBrandViewModel(this,obj);
                    break;
            }
        }

        /// <summary>
        /// 关闭筛选条件命令
        /// </summary>
        public IViewCommand CloseSubViewCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Cancelling drops the filter page. When the filter was opened from the menu,
                    // the main type goes back to Main and the flag is cleared, so the menu stays
                    // on screen.
                    IsShowSubView = false;
                    ContentSubViewModel = null;
                    if (IsShowSubViewFirst)
                    {
                        CurrentPageMainType = PrintPriceTagPageEnum.Main;
                        IsShowSubViewFirst = false;
                    }
                });
            }
        }

        /// <summary>
        /// 确定筛选条件命令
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
                        // The main page is switched before the switch below because that switch
                        // calls its setter on ContentViewModel cast to the batch or single-product
                        // type. Clearing the flag afterwards means filters opened later from
                        // inside that page only update it.
                        ChangeMainView(CurrentPageMainType);
                        IsShowSubViewFirst = false;
                    }

                    // obj is the parameter supplied by the filter page, passed unchanged to the
                    // setter for the filter type that was open.
                    switch (CurrentPageSubType)
                    {
                        case PrintPriceTagSubPageEnum.Category:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetSelectScreenDic(obj);

                            break;
                        case PrintPriceTagSubPageEnum.Brand:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetSelectBrandDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.StockFlow:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetSelectStockFlowDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.CreateDate:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetByCreaDate(obj);
                            break;
                        case PrintPriceTagSubPageEnum.Promotion:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetSelectPromotionDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.SingleProduct:
                            (ContentViewModel as LabelSingleProductViewModel).SetSelectProductDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.PriceSchedule:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetPriceScheduleDic(obj);
                            break;
                        case PrintPriceTagSubPageEnum.ProductCollect:
                            (ContentViewModel as LabelPriceTagBatchViewModel).SetProductCollectDic(obj);
                            break;
                        default:
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// 根据商品获取标签商品集合
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        public ObservableCollection<ProductItemViewModel> GetProductItemForLabelPrint(List<Product> products,bool isSelected = false)
        {
            ObservableCollection<ProductItemViewModel> productItemList = new ObservableCollection<ProductItemViewModel>();
            // A null list gives an empty collection rather than null.
            if (products == null)
                return productItemList;
            // Category uids are gathered without duplicates and product uids once per product, so
            // each repository is queried only once. For example, three products spread over two
            // categories give two category uids.
            List<long?> categoryUidList = new List<long?>();
            List<long> productUidList = new List<long>();
            foreach (var p in products)
            {
                if (!categoryUidList.Contains(p.categoryUId))
                    categoryUidList.Add(p.categoryUId);
                productUidList.Add(p.uId);
            }
            Dictionary<long?, string> categoryDic = new Dictionary<long?, string>();
            var CategoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
            var categoryList = CategoryRepository.GetCategoriesByUids(categoryUidList.ToArray());
            foreach (var c in categoryList)
                categoryDic[c.uid] = c.name;
            Dictionary<long, string> brandDic = new Dictionary<long, string>();
            var ProductBrandRepository = ObjectsContainer.GetObject<IProductBrandRepository>();
            var brandList = ProductBrandRepository.GetBrandsByProductUid(productUidList.ToArray());
            foreach (var b in brandList)
            {
                // A product with several brand rows keeps the last one returned.
                brandDic[b.ProductUid] = b.Brand;
            }
            // Produces one row per input product in input order, with a print count of 1, empty
            // names when no category or brand is found, and the selection state taken from
            // isSelected.
            foreach (var p in products)
            {
                productItemList.Add(new ProductItemViewModel
                {
                    Uid = p.uId,
                    CategoryName = categoryDic.ContainsKey(p.categoryUId) ? categoryDic[p.categoryUId] : "",
                    BrandName = brandDic.ContainsKey(p.uId) ? brandDic[p.uId] : "",
                    PrintNumber = 1,
                    Product = p,
                    IsSelected = isSelected
                });
            }
            return productItemList;
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        private IViewCommand _closeCommand;

        public IViewCommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                _closeCommand = value;
                // Raises a change notice so that a close command assigned after binding still
                // reaches the view. The menu page's CloseCommand forwards to whatever is stored
                // here when it runs.
                this.NotifyPropertyChanged("CloseCommand");
            }
        }

        #endregion
        #region 业务相关属性
        /// <summary>
        /// 页面启用日期段
        /// </summary>
        internal DateTime PageStartDate { get; set; }
        internal DateTime PageEndDate { get; set; }

        #endregion



    }
}
