using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The product input of the product list window (ProductListWindow): a picked product opens its
    /// editor (ProductListViewModel.SelectProduct); a typed key lists the matching products in the
    /// window's selector (SearchProducts).
    /// </summary>
    public class ProductEditListInput : IProductInput
    {
        public void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            if (productNode?.Product == null) return;
            ProductListViewModel.Current.SelectProduct(productNode.Product.uId);
        }

        public void OnSearchKeyChanged(string keyword)
        {
            var selector = ProductListViewModel.Current.SelectorViewModel;
            if (selector == null) return;
            selector.UseSearchMode = !string.IsNullOrWhiteSpace(keyword);
            selector.SearchKey = keyword;
        }

        public void OnNullBarcodeSelected()
        {
        }

        public CategoryProductSelectorEntry GetEntry()
        {
            return CategoryProductSelectorEntry.Default;
        }
    }
}
