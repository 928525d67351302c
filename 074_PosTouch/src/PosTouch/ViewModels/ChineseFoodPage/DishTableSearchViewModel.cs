/*
 * Drives a dish search: the user picks a product in an embedded category selector, and the view
 * model lists every table whose pending order contains it, optionally narrowed to one area.
 * Picking a product or changing the area reruns the search function, which by default asks the
 * pending-order repository, and rebuilds Results as DishTableSearchResultViewModel rows. Each row
 * shares this view model's open callback and gets a close callback that forwards to CloseAction.
 * EmptyText carries the prompt or the no-results message shown when Results is empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class DishTableSearchViewModel : BaseWinFormViewModel<DishTableSearchViewModel>
    {
        private readonly Func<long, long?, IEnumerable<PendingOrderProductTableSearchResult>> searchFunc;
        private readonly Action<PendingOrderProductTableSearchResult> openAction;

        private Product selectedProduct;
        private string selectedProductName;
        private string emptyText;
        private long? selectedAreaUid;

        /// <summary>
        /// Only this constructor loads the product selector immediately; the others leave
        /// ProductSelector unloaded.
        /// </summary>
        public DishTableSearchViewModel()
            : this(DefaultSearch, null, true)
        {
        }

        public DishTableSearchViewModel(Func<long, long?, IEnumerable<PendingOrderProductTableSearchResult>> searchFunc)
            : this(searchFunc, null, false)
        {
        }

        /// <summary>
        /// openAction may be null; each result row then falls back to its own default table-opening
        /// logic.
        /// </summary>
        public DishTableSearchViewModel(Func<long, long?, IEnumerable<PendingOrderProductTableSearchResult>> searchFunc,
            Action<PendingOrderProductTableSearchResult> openAction)
            : this(searchFunc, openAction, false)
        {
        }

        private DishTableSearchViewModel(Func<long, long?, IEnumerable<PendingOrderProductTableSearchResult>> searchFunc,
            Action<PendingOrderProductTableSearchResult> openAction, bool loadProductSelector)
        {
            // A null search function falls back to the repository search, so RefreshResults can
            // call searchFunc unchecked.
            this.searchFunc = searchFunc ?? DefaultSearch;
            this.openAction = openAction;
            Results = new ObservableCollection<DishTableSearchResultViewModel>();
            EmptyText = "请选择右侧菜品";
            // ProductInput is given this view model and handed to the selector as its input, which
            // links selector picks back to this search.
            ProductInput = new DishTableSearchProductInput(this);
            // Switches off the selector's add-product and add-category entries and its
            // pass-product and promotion-combo nodes, so only existing products can be picked.
            ProductSelector = new CategoryProductSelectorViewModel(ProductInput)
            {
                EnableAddNoneBarcodeProduct = false,
                DisableShowPassProductNode = true,
                DisableShowPromotionComboNode = true,
                EnableShowAddProductEntry = false,
                EnableShowAddCategoryEntry = false,
                EnableHideFromClient = false,
            };

            if (loadProductSelector)
            {
                ProductSelector.Load();
            }
        }

        public CategoryProductSelectorViewModel ProductSelector { get; private set; }

        public DishTableSearchProductInput ProductInput { get; private set; }

        public Action CloseAction { get; set; }

        public long? SelectedAreaUid
        {
            get
            {
                return selectedAreaUid;
            }
            // Setting the same area is ignored so that no redundant search runs; a real change
            // searches again with the current product.
            set
            {
                if (selectedAreaUid == value)
                {
                    return;
                }

                selectedAreaUid = value;
                NotifyPropertyChanged(o => o.SelectedAreaUid);
                RefreshResults();
            }
        }

        public Product SelectedProduct
        {
            get
            {
                return selectedProduct;
            }
            private set
            {
                selectedProduct = value;
                NotifyPropertyChanged(o => o.SelectedProduct);
            }
        }

        public string SelectedProductName
        {
            get
            {
                return selectedProductName;
            }
            private set
            {
                selectedProductName = value;
                NotifyPropertyChanged(o => o.SelectedProductName);
            }
        }

        public ObservableCollection<DishTableSearchResultViewModel> Results { get; private set; }

        public string EmptyText
        {
            get
            {
                return emptyText;
            }
            private set
            {
                emptyText = value;
                NotifyPropertyChanged(o => o.EmptyText);
            }
        }

        /// <summary>
        /// A null product is ignored, so the previous selection and results stay in place.
        /// </summary>
        public void SelectProduct(Product product)
        {
            if (product == null)
            {
                return;
            }

            SelectedProduct = product;
            SelectedProductName = product.name;
            RefreshResults();
        }

        /// <summary>
        /// Does nothing until a product is chosen. An area set before that is only stored and
        /// applied at the first product pick.
        /// </summary>
        private void RefreshResults()
        {
            if (SelectedProduct == null)
            {
                return;
            }

            IEnumerable<PendingOrderProductTableSearchResult> searchResults =
                searchFunc(SelectedProduct.uId, SelectedAreaUid);
            // A null answer from the search function counts as no matches: the list is cleared and
            // the no-tables message shows.
            if (searchResults == null)
            {
                searchResults = new PendingOrderProductTableSearchResult[0];
            }

            Results.Clear();
            foreach (PendingOrderProductTableSearchResult result in searchResults)
            {
                // The lambda reads CloseAction when the row is opened, not now, so a CloseAction
                // assigned after the results were built still takes effect.
                Results.Add(new DishTableSearchResultViewModel(result, openAction, () =>
                {
                    if (CloseAction != null)
                    {
                        CloseAction();
                    }
                }));
            }

            // Replaces the initial prompt: empty when rows exist, otherwise the no-matching-tables
            // message.
            EmptyText = Results.Any() ? string.Empty : "暂无包含该菜品的桌台";
        }

        /// <summary>
        /// Resolves the repository on each search and passes a null area uid through to it
        /// unchanged.
        /// </summary>
        private static IEnumerable<PendingOrderProductTableSearchResult> DefaultSearch(long productUid,
            long? areaUid)
        {
            IPendingOrderRepository pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
            return pendingOrderRepository.GetProductTableSearchResults(productUid, areaUid);
        }
    }
}
