using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The till's category/product selector (the product area of the selling screens, the sell-off
    /// and product-list windows, the dish search of the table screens): the product module's
    /// category selector (categories, sub-categories and the products of the category chosen, a
    /// page at a time, from ProductCategoryDataProvider) whose product clicks go to the screen's
    /// product input (IProductInput). Current is the selector of the selling screen. Held in no part:
    /// written from its callers (074 ViewModels/CategoryProductSelectorViewModel.cs adds its
    /// best-before nodes; CateSyncFilter, ProductListViewModel, the selector views).
    /// </summary>
    public partial class CategoryProductSelectorViewModel : ProductCategorySelector, IViewModel
    {
        private static CategoryProductSelectorViewModel current;
        private IProductInput productInput;
        private bool useSearchMode;
        private readonly ProductSelectorViewSetting setting;

        public CategoryProductSelectorViewModel() : this(new ProductSelectorViewSetting())
        {
        }

        public CategoryProductSelectorViewModel(IProductInput productInput) : this()
        {
            ProductInput = productInput;
        }

        private CategoryProductSelectorViewModel(ProductSelectorViewSetting setting) : base(setting)
        {
            this.setting = setting;
            ProductDataProvider = new ProductCategoryDataProvider(setting);
            Handler = new ProductInputHandler(this);
            OpenSearchViewCommand = new ActionCommand(o => UseSearchMode = true);
        }

        /// <summary>The selector of the selling screen (made on first use).</summary>
        public static CategoryProductSelectorViewModel Current
        {
            get { return current ?? (current = new CategoryProductSelectorViewModel()); }
        }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>Where the products chosen go (the cart, the sell-off list, the dish search ...).</summary>
        public IProductInput ProductInput
        {
            get { return productInput; }
            set { productInput = value; RaiseNotifyPropertyChanged("ProductInput"); }
        }

        /// <summary>The search box is shown instead of the categories.</summary>
        public bool UseSearchMode
        {
            get { return useSearchMode; }
            set { useSearchMode = value; RaiseNotifyPropertyChanged("UseSearchMode"); }
        }

        /// <summary>When the search list last changed (the selling screen shows the newer of it and the AI scan list).</summary>
        public DateTime LastSearchItemDateTime { get; set; }

        /// <summary>Opens the search (UseSearchMode).</summary>
        public IViewCommand OpenSearchViewCommand { get; private set; }

        /// <summary>The no-barcode product tile is shown.</summary>
        public bool EnableAddNoneBarcodeProduct
        {
            get { return setting.EnableShowNullBarcodeProductNode; }
            set { setting.EnableShowNullBarcodeProductNode = value; }
        }

        public bool DisableShowPassProductNode
        {
            get { return !setting.EnableShowPassProductCategoryNode; }
            set { setting.EnableShowPassProductCategoryNode = !value; }
        }

        public bool DisableShowPromotionComboNode
        {
            get { return !setting.EnableShowPromotionComboNode; }
            set { setting.EnableShowPromotionComboNode = !value; }
        }

        public bool EnableShowAddProductEntry
        {
            get { return setting.EnableShowCreateProductNode; }
            set { setting.EnableShowCreateProductNode = value; }
        }

        public bool EnableShowAddCategoryEntry
        {
            get { return setting.EnableShowCreateCategoryNode; }
            set { setting.EnableShowCreateCategoryNode = value; }
        }

        /// <summary>Products of several specifications show as one tile.</summary>
        public bool IsMergeSpecProduct
        {
            get { return setting.EnableMergeMultiSpecProduct; }
            set { setting.EnableMergeMultiSpecProduct = value; }
        }

        /// <summary>Categories hidden from the till are left out.</summary>
        public bool EnableHideFromClient
        {
            get { return setting.EnableCategoryHideFromClient; }
            set { setting.EnableCategoryHideFromClient = value; }
        }

        /// <summary>
        /// Reads the categories again (first page) and lists the products of the first one; the
        /// near/over best-before marks follow the products' settings.
        /// </summary>
        public void Load()
        {
            RefreshItemSize();
            Categories.UseAsyncLoad = false;
            Categories.Refresh(true);
            var first = Categories.Items?.FirstOrDefault();
            if (first != null)
            {
                first.IsSelected = true;
            }
            else
            {
                Products.Refresh(true);
            }
        }

        /// <summary>Asks the shown product tiles to show their pictures again.</summary>
        public void RefreshProductImage(IEnumerable<NodeViewModel> items)
        {
            foreach (var item in items ?? Enumerable.Empty<NodeViewModel>())
            {
                var path = item.ProductImagePath;
                item.ProductImagePath = null;
                item.ProductImagePath = path;
            }
        }

        /// <summary>
        /// The selector's product handler: a product chosen (tile or picture) goes to the product
        /// input as its node, the no-barcode tile and the search key likewise.
        /// </summary>
        private class ProductInputHandler : IProductHandler
        {
            private readonly CategoryProductSelectorViewModel owner;

            public ProductInputHandler(CategoryProductSelectorViewModel owner)
            {
                this.owner = owner;
            }

            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                var input = owner.ProductInput;
                if (input == null) return;
                if (entry == ProductSelectorEntry.NullBarcodeEntry)
                {
                    input.OnNullBarcodeSelected();
                    return;
                }
                var products = (productSelected as ProductSelectedResult)?.Products;
                if (products == null) return;
                var selectEntry = entry == ProductSelectorEntry.ImageEntry ? ProductSelectEntry.ImageEntry : ProductSelectEntry.ProductEntry;
                foreach (var product in products.Where(T => T != null))
                {
                    input.OnSelected(selectEntry, new ProductNodeViewModel(product, owner));
                }
            }

            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            public bool OnSearchKeyChanged(string keyword)
            {
                var input = owner.ProductInput;
                if (input == null) return false;
                owner.LastSearchItemDateTime = DateTime.Now;
                input.OnSearchKeyChanged(keyword);
                return true;
            }
        }
    }
}
