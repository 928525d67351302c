using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The selector of the quick-cashier (pinned) products: pages the pinned products and combo
    /// groups through its data provider.
    /// </summary>
    public class PeggingProductSelector : ProductSelector
    {
        public PeggingProductSelector()
        {
            Products = new ViewPager<NodeViewModel>
            {
                UseAsyncLoad = false,
                LoadPage = LoadPageProducts
            };
        }

        public IPeggingProductDataProvider ProductDataProvider { get; set; }

        public ViewPager<NodeViewModel> Products { get; private set; }

        private IEnumerable<NodeViewModel> LoadPageProducts(ViewPager<NodeViewModel> pager)
        {
            if (ProductDataProvider == null || pager.PageSize <= 0)
            {
                pager.DatasCount = 0;
                return new NodeViewModel[0];
            }
            int recordCount;
            var list = ProductDataProvider.GetProducts(this, pager.CurrentPageNum, pager.PageSize, out recordCount);
            pager.DatasCount = recordCount;
            return list;
        }
    }

    /// <summary>
    /// The editor of the pinned products (PeggingProductEditorView): the pinned list on one side,
    /// the product search on the other. Picking a searched item pins it; picking a pinned item
    /// opens its sort/remove page.
    /// </summary>
    public class PeggingProductEditorViewModel : Bindable
    {
        public PeggingProductEditorViewModel()
        {
            PeggingProductSelector = new PeggingProductSelector();
            SearchProductSelector = new SearchProductSelector();
        }

        public PeggingProductSelector PeggingProductSelector { get; private set; }

        public SearchProductSelector SearchProductSelector { get; private set; }

        /// <summary>
        /// Pins a product (or, with productUid 0, a combo group); an item already pinned stays as it is.
        /// </summary>
        public bool Pin(long productUid, long promotionComboGroupUid)
        {
            var item = new ProductRapiCashier
            {
                ProductUId = promotionComboGroupUid != 0 ? 0 : productUid,
                PromotionComboGroupUId = promotionComboGroupUid,
                IsComboGroupProduct = promotionComboGroupUid != 0 ? 1 : 0,
                Enable = 1,
                CreateTime = System.DateTime.Now
            };
            bool exist;
            var added = InstanceFactory.Current.GetInstance<Domain.Repositories.IProductRapiCashierRepository>().IfNotExistAdd(item, out exist);
            RefreshPegging();
            return added || exist;
        }

        /// <summary>
        /// Opens the sort/remove page of a pinned item, then reloads the pinned list.
        /// </summary>
        public void EditSort(NodeViewModel pinnedNode)
        {
            var view = new Views.PeggingProductSortView { DataContext = pinnedNode };
            NavigationWindowService.ShowDialogWindow(view);
            RefreshPegging();
        }

        public void RefreshPegging()
        {
            PeggingProductSelector.Products.Refresh();
        }
    }
}
