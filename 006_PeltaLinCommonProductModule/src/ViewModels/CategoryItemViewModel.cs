/*
 * Holds one product category in a selectable tree and pages through its products for sale.
 * Selecting the category loads the current page from IProductRepository, and the next and previous
 * commands move the page number and reload. Each product uId keeps one ProductItemViewModel across
 * pages. The owner wires the delegate properties: IsSelect decides which products start checked
 * and RefreshSelect reports the chosen category. When a product's check changes, RefreshCount
 * forwards the product to RefreshSelectCount, recomputes SelectedCount and calls
 * RefreshParentSelectCount so the parent can recompute its own total.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.CommonProductModule.ViewModels
{
    public class CategoryItemViewModel : Bindable
    {
        private bool isChecked;
        private int selectedCount = 0;
        private ObservableCollection<CategoryItemViewModel> children;
        /// <summary>
        /// Grows with every product loaded so far, in load order. LoadProductsPage takes the
        /// current page out of it by position, starting at (page - 1) * pageSize.
        /// </summary>
        private List<ProductItemViewModel> allProductItems = new List<ProductItemViewModel>();
        private ObservableCollection<ProductItemViewModel> productItems;
        /// <summary>
        /// Page numbers start at 1.
        /// </summary>
        private int currentPageNum = 1;
        /// <summary>
        /// Screens wider than 1024 get 39 products per page and others get 29. A null Args or Width
        /// compares false, so it also gives 29.
        /// </summary>
        private int pageSize = ViewControllerFactory.Current?.Args?.Width > 1024 ? 39 : 29;
        private int datasCount;
        internal CategoryItemViewModel(long uid)
        {
            Uid = uid;
        }

        internal Action<ProductItemViewModel> RefreshSelectCount { get; set; }
        internal Action RefreshParentSelectCount { get; set; }
        internal Action<ProductItemViewModel> RefreshNumber { get; set; }
        internal Action<CategoryItemViewModel> RefreshSelect { get; set; }

        internal Func<ProductItemViewModel, bool> IsSelect { get; set; }

        public long Uid { get; set; }

        public string Name { get; set; }

        public long ParentUid { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                this.isChecked = value;
                this.RaiseNotifyPropertyChanged("IsChecked");
            }
        }

        public int SelectedCount
        {
            get { return  selectedCount;}
            set
            {
                selectedCount = value;
                this.RaiseNotifyPropertyChanged("SelectedCount");
            }
        }

        public ObservableCollection<CategoryItemViewModel> Children
        {
            get { return this.children; }
            set
            {
                this.children = value;
                this.RaiseNotifyPropertyChanged("Children");
            }
        }

        public ObservableCollection<ProductItemViewModel> ProductItems
        {
            get { return this.productItems; }
            set
            {
                this.productItems = value;
                this.RaiseNotifyPropertyChanged("ProductItems");
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Checks this category, loads its current page and then reports itself to the
                    // owner through RefreshSelect.
                    this.IsChecked = true;
                    this.LoadProductsPage();
                    this.RefreshSelect?.Invoke(this);
                });
            }
        }

        public IViewCommand UnselectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    this.IsChecked = false;
                });
            }
        }

        public int CurrentPageNum
        {
            get
            {
                return this.currentPageNum;
            }
            set
            {
                this.currentPageNum = value;
                this.RaiseNotifyPropertyChanged("CurrentPageNum");
            }
        }
        /// <summary>
        /// The grid has 4 columns on screens wider than 1024 and 3 otherwise, using the same width
        /// test as pageSize.
        /// </summary>
        public int Columns { get { return ViewControllerFactory.Current?.Args?.Width > 1024 ? 4 : 3; } }
        public int PageSize
        {
            get
            {
                return pageSize;
            }

            set
            {
                if (this.pageSize == value)
                    return;

                pageSize = value;
                this.RaiseNotifyPropertyChanged("PageSize");
            }
        }
        public bool HasNextPage
        {
            get
            {
                // With pageSize 29 and 60 records on page 2, 58 < 60 holds, so a third page
                // exists. On page 3, 87 < 60 fails.
                return CurrentPageNum * pageSize < DatasCount;
            }
        }


        public bool IsShowNext
        {
            get
            {
                // True when the records fill more than one page, so paging controls are worth
                // showing.
                return this.DatasCount > pageSize;
            }
        }

        public int DatasCount
        {
            get{ return this.datasCount; }
            set {
                this.datasCount = value;
                this.RaiseNotifyPropertyChanged("DatasCount");
            }
        }

        public IViewCommand NextPageCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The page number moves only when more records exist past the current page, so
                    // it never runs beyond the last page.
                    if (this.HasNextPage)
                    {
                        this.CurrentPageNum++;
                        LoadProductsPage();
                    }
                });
            }
        }

        public IViewCommand PreviousPageCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Stops at page 1, so the page number never drops below 1.
                    if (this.currentPageNum > 1)
                    {
                        this.CurrentPageNum--;
                        LoadProductsPage();
                    }
                });
            }
        }

        private void LoadProductsPage()
        {
            int recordCount;
            
            // The repository returns one page of products and reports the category's total record
            // count through recordCount.
            var productList = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductsWithCategoryForSale(this.Uid, true, currentPageNum, this.pageSize, out recordCount, "");
            this.DatasCount = recordCount;
            if (productList != null && productList.Any())
            {
                foreach (var product in productList)
                {
                    // An existing view model for the same uId is reused, so its state survives
                    // moving between pages.
                    var productVM = allProductItems.FirstOrDefault(o => o.Product.uId == product.uId);

                    if (productVM == null)
                    {
                        productVM = new ProductItemViewModel(product) { selectedAction = RefreshCount, RefreshNumber = RefreshNumber };
                        allProductItems.Add(productVM);
                    }
                    // Checked state is reapplied from IsSelect on every load. The IsChecked setter
                    // always fires selectedAction, so each loaded product triggers RefreshCount.
                    productVM.IsChecked = IsSelect?.Invoke(productVM) ?? false;

                }
                // This is the size of the last page. With 60 records and pageSize 29, page 1 gives
                // 29 (60 > 29), while page 3 gives 60 - 2 * 29 = 2 (60 > 87 is false).
                int remaided = DatasCount > currentPageNum * pageSize ? pageSize : DatasCount - (currentPageNum - 1) * pageSize;
                if (currentPageNum - 1 >= 0)
                    this.ProductItems = new ObservableCollection<ProductItemViewModel>(allProductItems.GetRange((currentPageNum - 1) * pageSize, remaided));
            }

            // HasNextPage is computed and has no setter, so its change is announced here after
            // DatasCount and the page data are updated.
            this.RaiseNotifyPropertyChanged("HasNextPage");
        }

        private void RefreshCount(ProductItemViewModel item)
        {
            RefreshSelectCount?.Invoke(item);
            this.RefreshParentCount();
        }

        internal void RefreshParentCount()
        {
            // Counts the checked products of this category, then adds each child's count. For
            // example, 3 checked here plus children holding 2 and 1 gives 6. The total then
            // bubbles up through RefreshParentSelectCount.
            this.SelectedCount = this.allProductItems?.Count(o => o.IsChecked) ?? 0;
            if (this.children?.Any() ?? false)
            {
                foreach (var item in this.children)
                {
                    this.SelectedCount += item.selectedCount;
                }
            }
            RefreshParentSelectCount?.Invoke();
        }
    }
}
