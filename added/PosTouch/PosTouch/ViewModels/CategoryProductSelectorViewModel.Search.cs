using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    public partial class CategoryProductSelectorViewModel
    {
        private ViewPager<NodeViewModel> searchProducts;
        private string searchKey;

        /// <summary>
        /// The key the search mode lists products for (set by the screen's product input when the
        /// cashier types); a new key lists its products from the first page.
        /// </summary>
        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                searchKey = value;
                RaiseNotifyPropertyChanged("SearchKey");
                SearchProducts.Refresh(true);
            }
        }

        /// <summary>
        /// The products matching SearchKey (the till's product search, PosTouch.DAL.ProductService),
        /// a page at a time.
        /// </summary>
        public ViewPager<NodeViewModel> SearchProducts
        {
            get
            {
                return searchProducts ?? (searchProducts = new ViewPager<NodeViewModel> { UseAsyncLoad = false, LoadPage = LoadSearchProducts });
            }
        }

        private IEnumerable<NodeViewModel> LoadSearchProducts(ViewPager<NodeViewModel> pager)
        {
            if (string.IsNullOrWhiteSpace(SearchKey))
            {
                pager.DatasCount = 0;
                return Enumerable.Empty<NodeViewModel>();
            }
            var nodes = (PosTouch.DAL.ProductService.GetProductMatching(SearchKey.Trim(), null, false, false, false) ?? new List<PeltaLin.Domain.Objects.Product>())
                .Select(T => (NodeViewModel)new ProductNodeViewModel(T, this)).ToList();
            pager.DatasCount = nodes.Count;
            var size = pager.PageSize > 0 ? pager.PageSize : nodes.Count;
            var page = pager.CurrentPageNum > 0 ? pager.CurrentPageNum : 1;
            return size == 0 ? nodes : nodes.Skip((page - 1) * size).Take(size);
        }
    }
}
